/// <summary>Used for locating the cursor resources of the FloatingToolForm</summary>
class FloatingToolFormResFinder
{
} // ... end of class FloatingToolFormResFinder
