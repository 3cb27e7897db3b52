namespace Controller
{
    /// <summary>
    /// Class that handles the commandId for updating state or sth else.
    /// It copies the byte[] into all variables from the object.
    /// </summary>
    class CommandUpdateConfig: Command{
        public CommandUpdateConfig()
            : base()
        {
        }
    }
}
