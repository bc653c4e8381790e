// A plain stand-in for the usage analytics the program sends to a Matomo server, which is not
// rebuilt: each tracked operation is written to the program's log instead.
using WSBUtility;

namespace WSBSystem
{
    public class MatomoAnalytics
    {
        public enum PWCT_OP
        {
            OverWrite_Category,
            AddToFavorite,
        }

        public void TrackOP(PWCT_OP op)
        {
            WSSystem.GetSystem().WriteLog("MatomoAnalytics", LOG_LEVEL.INFO, "TrackOP " + op);
        }
    }
}
