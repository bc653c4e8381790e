namespace DORVAVIA
{
    /// <summary>
    /// What a database call answers: whether it succeeded, an RT_CODE value and a message. A new
    /// result has Success false until the call sets it.
    /// </summary>
    public class WSResult
    {
        public bool Success;
        public int RetCode;
        public string RetMsg;
    }
}
