namespace Controller
{
    /// <summary>
    /// Class that handles the commandId for disconnecting from Robo Pro.
    /// It copies the byte[] into all variables from the object.
    /// </summary>
    class CommandStopOnline: Command{
        public CommandStopOnline()
            : base()
        {

        }
    }
}
