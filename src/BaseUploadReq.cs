/*
 * Request that carries raw bytes for upload, which NetRequestManager reads through getUploadData,
 * with optional form fields read through getParams.
 */
using System.Collections.Generic;

public class BaseUploadReq : BaseReq
{
    byte[] uploadData;
    Dictionary<string, string> paramMap;
    public BaseUploadReq(string action, byte[] uploadData) : base(action)
    {
        this.uploadData = uploadData;
    }
	public byte[] getUploadData()
	{
        return uploadData;
    }

    public Dictionary<string, string> getParams()
    {
        return paramMap;
    }
}
