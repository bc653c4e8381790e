/*
 * Two plain holders, each pairing a field identifier with a display name.
 */
namespace WSBKernel
{
	public class WDFieldName
	{
		public MLG_WSBCARDFIELD.strID ID;

		public string strName;
	}

	public class WDUserdefineName
	{
		public WCFieldID fID;

		public string strName;
	}
}
