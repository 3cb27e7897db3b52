namespace Controller
{
    /// <summary>
    /// Class for response StopOnline.
    /// Sets the responseId.
    /// </summary>
    class ResponseStopOnline : Response
    {
        #region public constructors
        public ResponseStopOnline()
            : base(ftIF2013ResponseId.ftIF2013ResponseId_StopOnline)
        {
        }
        #endregion
    }
}
