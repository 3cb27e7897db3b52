namespace Controller
{
    /// <summary>
    /// Base of the responses: the 4-byte response id. Only ResponseExchangeData carries triggers
    /// and motor command ids.
    /// </summary>
    public class Response
    {
        #region private fields
        private byte[] m_response_id;
        #endregion

        #region public constructors
        public Response(ftIF2013ResponseId responseId)
        {
            m_response_id = TxtUtil.ToByteArray((uint)responseId);
        }
        #endregion

        #region public methods
        public virtual byte[] ToByteArray()
        {
            return (byte[])m_response_id.Clone();
        }

        public virtual void WriteTriggers(bool rotationTrigger, bool verticalTrigger, bool horizontalTrigger)
        {
        }

        public virtual void WriteMotorID(int rotationCommandId, int verticalCommandId, int horizontalCommandId)
        {
        }
        #endregion
    }
}
