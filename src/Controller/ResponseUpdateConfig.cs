namespace Controller
{
    /// <summary>
    /// Class for response UpdateConfig.
    /// Sets the responseId.
    /// </summary>
    class ResponseUpdateConfig : Response
    {
        #region public constructors
        public ResponseUpdateConfig()
            : base(ftIF2013ResponseId.ftIF2013ResponseId_UpdateConfig)
        {
        }
        #endregion
    }
}
