/*
 * Pairs a WRECOG_CharSet identifier with a name, which ToString returns for display.
 */
namespace WSBKernel
{
    public class WSCharSet
    {
        public string Name
        {
            get;
            set;
        }

        public override string ToString()
        {
            return Name;
        }

        public WRECOG_CharSet uID;
    }
}
