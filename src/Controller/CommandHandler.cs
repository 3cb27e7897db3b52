/*
 * Turns one raw message into a Command object and pushes the resulting state into the shared
 * RoboStatus singleton. The ID is read from the bytes, the factory builds the matching Command,
 * and that object parses the same bytes itself. StartOnline marks the robot online. ExchangeData
 * values are compared with values cached from earlier messages, so RoboStatus only receives
 * changes, because these fields repeat in every exchange. The caches live on this instance, so
 * change detection only works if the same handler is kept across messages.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Controller
{
    /// <summary>
    /// This CommandHandler decode the received command from Txt and vice versa
    /// </summary>
    public class CommandHandler
    {
        private CommandFactory _commandFactory;
        /// <summary>
        /// Paces start at 0. A first ExchangeData with pace 0 and a command ID equal to the one
        /// already in RoboStatus therefore queues no instruction.
        /// </summary>
        private int _rotationPace;
        private int _verticalPace;
        private int _horizontalPace;
        /// <summary>
        /// Both flags start false, so a first message reporting false updates nothing in
        /// RoboStatus.
        /// </summary>
        private bool _vacPumpState;
        private bool _vacValveState;
        private RoboStatus _roboStatus;
        private Logger _logger;

        public CommandHandler()
        {
            this._commandFactory = new CommandFactory();
            this._roboStatus = SingletonBase<RoboStatus>.Instance;
            this._logger = SingletonBase<Logger>.Instance;
        }

        /// <summary>
        /// This method decodes byte[] commands from the Txt into Commands
        /// </summary>
        public void HandleCommand(byte[] command)
        {
            long commandId = this.GetCommandId(command);

            // The long ID is narrowed to uint here. An unknown or unimplemented ID throws inside
            // the factory before the log line runs.
            Command commandObject = this._commandFactory.getCommand((uint)commandId);
            _logger.CombinedLog(
                "Received " + commandObject.GetType().Name,
                LogLevel.Debug
            );
            commandObject.ByteArray2Object(command); // copies the received values into our command object

            // This is an exact type comparison, so a subclass of CommandStartOnline would not
            // match.
            if (commandObject.GetType() == typeof(CommandStartOnline)) {
                this._roboStatus.SetOnline(true);
            }

            if (commandObject.GetType() == typeof(CommandExchangeData)) // I only need to get the data here
            {
                // handling boolean values, because they get sent continiously
                bool vacPumpState = commandObject.GetVacuumPumpState();
                // Forwards only transitions. For example, three messages with pump on, on, off
                // produce two updates: false to true, then true to false.
                if(this._vacPumpState != vacPumpState)
                {
                    this._vacPumpState = vacPumpState;
                    this._roboStatus.UpdateVacPumpState(vacPumpState, 1);
                }

                bool valveState = commandObject.GetValveState();
                if (this._vacValveState != valveState) {
                    this._vacValveState = valveState;
                    this._roboStatus.UpdateValveState(valveState, 1);
                }

                // handling pace values, because they get sent continiously
                List<Dictionary<string, int>> motorInstructions = new List<Dictionary<string, int>>();

                // An instruction is queued when either the pace or the command ID differs.
                // Example: pace 50 is sent with ID 7 and then again with ID 8; the pace is
                // unchanged, but the ID no longer matches RoboStatus, so motor 1 still gets the
                // new instruction.
                if (this._rotationPace != commandObject.GetRotationPace() 
                    || this._roboStatus.GetMotorCommandId(1) != commandObject.GetRotationCommandId())
                {
                    // Each instruction is a dictionary with the keys motorID, commandID, pace and
                    // ticks. Motors are numbered 1 for rotation, 2 for vertical and 3 for
                    // horizontal.
                    motorInstructions.Add(new Dictionary<string, int> {
                        {"motorID", 1},
                        {"commandID", commandObject.GetRotationCommandId()},
                        {"pace", commandObject.GetRotationPace()},
                        {"ticks", commandObject.GetRotationTicks()}
                    });
                    // Only the pace is cached locally; the command ID is read back from RoboStatus
                    // on the next comparison.
                    this._rotationPace = commandObject.GetRotationPace();
                }

                if (this._verticalPace != commandObject.GetVerticalPace() 
                    || this._roboStatus.GetMotorCommandId(2) != commandObject.GetVerticalCommandId())
                {
                    motorInstructions.Add(new Dictionary<string, int> {
                        {"motorID", 2},
                        {"commandID", commandObject.GetVerticalCommandId()},
                        {"pace", commandObject.GetVerticalPace()},
                        {"ticks", commandObject.GetVerticalTicks()}
                    });
                    this._verticalPace = commandObject.GetVerticalPace();
                }

                if (this._horizontalPace != commandObject.GetHorizontalPace() 
                    || this._roboStatus.GetMotorCommandId(3) != commandObject.GetHorizontalCommandId())
                {
                    motorInstructions.Add(new Dictionary<string, int> {
                        {"motorID", 3},
                        {"commandID", commandObject.GetHorizontalCommandId()},
                        {"pace", commandObject.GetHorizontalPace()},
                        {"ticks", commandObject.GetHorizontalTicks()}
                    });
                    this._horizontalPace = commandObject.GetHorizontalPace();
                }

                // Called on every ExchangeData, even when no motor changed and the list is empty.
                this._roboStatus.UpdateMotorInstruction(motorInstructions);
            }
        }

        /// <summary>
        /// Uses the same conversion as ResponseHandler.GetCommandId, so both handlers resolve a
        /// message to the same ID.
        /// </summary>
        private long GetCommandId(byte[] command)
        {
            return TxtUtil.ByteArray2long(command);
        }
    }
}
