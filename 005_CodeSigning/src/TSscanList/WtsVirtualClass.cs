namespace TSscanList
{
	/// <summary>
	/// Information classes of a virtual channel query; the file handle class gives the channel's handle.
	/// </summary>
	internal enum WtsVirtualClass
	{
		WTSVirtualClientData = 0,
		WTSVirtualFileHandle = 1
	}
}
