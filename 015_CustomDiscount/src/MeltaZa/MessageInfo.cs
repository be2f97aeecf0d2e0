/*
 * The envelope exchanged with the proxy: the request sets Function, Method and Content, and the
 * reply fills Result and IsServerConnected.
 */
namespace CustomDiscount.MeltaZa
{
    [System.Serializable]
	public class MessageInfo
	{
		public string Function { get; set; }
		public string Method { get; set; }
		public string Content { get; set; }
		public string Result { get; set; }
		public bool IsServerConnected { get; set; }
	}
}
