namespace Controller
{
    /// <summary>
    /// Class that handles the commandId for querying the Status.
    /// It copies the byte[] into all variables from the object.
    /// </summary>
    class CommandQueryStatus: Command
    {
        public CommandQueryStatus()
            : base()
        {
        }
    }
}
