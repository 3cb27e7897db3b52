/*
 * Maps the numeric ID read from a received message to a new Command subclass instance, which the
 * caller then fills from the same raw bytes. Each call builds a fresh object, so no command state
 * carries over between messages. IDs listed in the protocol enum that have no command class throw
 * NotImplementedException. Any other value throws a plain Exception, so the caller never gets null
 * back.
 */
using System;

namespace Controller
{
    /// <summary>
    /// This CommandFactory creates Command on runtime based on
    /// the command ID that is set.
    /// </summary>

    public class CommandFactory
    {
        private Logger _logger = SingletonBase<Logger>.Instance;

        /// <summary>
        /// Each case casts the uint-backed enum member so it can be compared directly with the raw
        /// ID passed in.
        /// </summary>
        public Command getCommand(uint command_type)
        {
            switch (command_type)
            {
                case (uint)FtIF2013CommandId.ftIF2013CommandId_QueryStatus:
                    return new CommandQueryStatus();
                case (uint)FtIF2013CommandId.ftIF2013CommandId_StartOnline:
                    return new CommandStartOnline();
                case (uint)FtIF2013CommandId.ftIF2013CommandId_UpdateConfig:
                    return new CommandUpdateConfig();
                case (uint)FtIF2013CommandId.ftIF2013CommandId_ExchangeData:
                    return new CommandExchangeData();
                case (uint)FtIF2013CommandId.ftIF2013CommandId_ExchangeDataCmpr:
                    throw new NotImplementedException(
                        "The functionality for the feature \"ExchangeDataCmpr\" has not been implemented yet."
                    );
                case (uint)FtIF2013CommandId.ftIF2013CommandId_StopOnline:
                    return new CommandStopOnline();
                case (uint)FtIF2013CommandId.ftIF2013CommandId_StartCameraOnline:
                    throw new NotImplementedException(
                        "The functionality for the feature \"StartCameraOnline\" has not been implemented yet."
                    );
                case (uint)FtIF2013CommandId.ftIF2013CommandId_StopCameraOnline:
                    throw new NotImplementedException(
                        "The functionality for the feature \"StopCameraOnline\" has not been implemented yet."
                    );
                case (uint)FtIF2013CommandId.ftIF2013AcknowledgeId_CameraOnlineFrame:
                    throw new NotImplementedException(
                        "The functionality for the feature \"CameraOnlineFrame\" has not been implemented yet."
                    );
                // Reached for every value outside the enum, including zero.
                // CommandHandler.HandleCommand does not catch this, so the exception leaves that
                // method before anything is logged.
                default:
                    throw new Exception(
                        "Unknown CommandId. Check if the ID is missing in FtIF2013CommandId"
                    );
            }
        }
    }
}
