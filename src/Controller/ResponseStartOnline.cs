namespace Controller
{
    /// <summary>
    /// Class for response StartOnline.
    /// Sets the responseId.
    /// </summary>
    class ResponseStartOnline : Response
    {
        #region public constructors
        public ResponseStartOnline()
            : base(ftIF2013ResponseId.ftIF2013ResponseId_StartOnline)
        {
        }
        #endregion
    }
}
