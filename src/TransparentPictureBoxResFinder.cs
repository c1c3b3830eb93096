/// <summary>Used for locating the resource of the ToolboxBitmap attribute</summary>
class TransparentPictureBoxResFinder 
{
} // ... end of class TransparentPictureBoxResFinder
