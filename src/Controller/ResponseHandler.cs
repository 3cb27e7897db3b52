/*
 * Builds the reply bytes for a received message from the current RoboStatus. Before choosing the
 * response type it samples all three motors. A motor's command ID is latched only once its pace is
 * zero, and a trigger is reported only when the trigger is active while the pace is negative. Only
 * the ExchangeData response carries these values; the other responses are serialized as created.
 * TxtController calls it right after CommandHandler has processed the same bytes, so RoboStatus
 * already reflects that message.
 */
using UnityEngine;

namespace Controller
{
    /// <summary>
    /// This ResponseHandler creates responses with help of the ResponseFactory.
    /// </summary>
    public class ResponseHandler
    {
        private ResponseFactory _responseFactory;
        /// <summary>
        /// The latched IDs start at 0, so 0 is reported for a motor until its pace is first seen at
        /// zero.
        /// </summary>
        private int _rotationResponseId;
        private int _verticalResponseId;
        private int _horizontalResponseId;
        private bool _rotationTrigger;
        private bool _verticalTrigger;
        private bool _horizontalTrigger;
        private RoboStatus _roboStatus;

        public ResponseHandler()
        {
            this._responseFactory = new ResponseFactory();
            this._roboStatus = SingletonBase<RoboStatus>.Instance;
        }

        public byte[] CreateResponse(byte[] command)
        {
            // write the last motorId into the response, to set the robot state to executed
            if (this._roboStatus.GetMotorPace(1) == 0)
            {
                // Latched IDs persist across calls. While a motor is still moving, the previously
                // latched ID is sent again. For example, if motor 1 finished command 7 and is now
                // running command 8, it keeps reporting 7 until its pace returns to 0.
                this._rotationResponseId = this._roboStatus.GetMotorCommandId(1);
            }
            if(this._roboStatus.GetMotorPace(2) == 0)
            {
                this._verticalResponseId = this._roboStatus.GetMotorCommandId(2);
            }
            if(this._roboStatus.GetMotorPace(3) == 0)
            {
                this._horizontalResponseId = this._roboStatus.GetMotorCommandId(3);
            }

            // Both conditions must hold. An active trigger with pace 0 or pace 20 reports false;
            // an active trigger with pace -20 reports true.
            if(this._roboStatus.GetTriggerStatus(1) && this._roboStatus.GetMotorPace(1) < 0) 
            {
                this._rotationTrigger = true;
            }
            else
            {
                this._rotationTrigger = false;
            }
            if (this._roboStatus.GetTriggerStatus(2) && this._roboStatus.GetMotorPace(2) < 0)
            {
                this._verticalTrigger = true;
            }
            else
            {
                this._verticalTrigger = false;
            }
            if (this._roboStatus.GetTriggerStatus(3) && this._roboStatus.GetMotorPace(3) < 0)
            {
                this._horizontalTrigger = true;
            }
            else
            {
                this._horizontalTrigger = false;
            }

            // get the command id to create the correct response
            uint commandId = (uint) this.GetCommandId(command);

            Response response = this._responseFactory.GetResponse(commandId);

            // This is an exact type check. The motor sampling above still runs for every message,
            // but only this response type receives the results.
            if(response.GetType() == typeof(ResponseExchangeData))
            {
                response.WriteTriggers(this._rotationTrigger, this._verticalTrigger, this._horizontalTrigger);
                response.WriteMotorID(this._rotationResponseId, this._verticalResponseId, this._horizontalResponseId);
            }

            return response.ToByteArray(); // convert the Response object into a byte[]
        }

        /// <summary>
        /// Reads the ID from the same bytes CommandHandler already parsed, so an unknown ID would
        /// already have thrown there.
        /// </summary>
        private long GetCommandId(byte[] command)
        {
            return TxtUtil.ByteArray2long(command);
        }
    }
}
