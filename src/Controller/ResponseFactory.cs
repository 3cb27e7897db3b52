/*
 * Mirrors CommandFactory. For the command ID of an incoming message it builds the Response
 * subclass that answers it. The switch is keyed on FtIF2013CommandId, and each Response sets its
 * own ftIF2013ResponseId in its base constructor. The same IDs are unimplemented here as in
 * CommandFactory.
 */
using System;

namespace Controller
{
    public class ResponseFactory
	{
        /// <summary>
        /// Returns a new object on each call. ResponseHandler writes triggers and motor IDs into
        /// the ExchangeData instance after creating it, so responses are never shared between
        /// messages.
        /// </summary>
        public Response GetResponse(uint commandId)
        {
            switch (commandId) 
            {
                case (uint) FtIF2013CommandId.ftIF2013CommandId_QueryStatus:
                    return new ResponseQueryStatus();
                case (uint) FtIF2013CommandId.ftIF2013CommandId_StartOnline:
                    return new ResponseStartOnline();
                case (uint) FtIF2013CommandId.ftIF2013CommandId_UpdateConfig:
                    return new ResponseUpdateConfig();
                case (uint) FtIF2013CommandId.ftIF2013CommandId_ExchangeData:
                    return new ResponseExchangeData();
                case (uint) FtIF2013CommandId.ftIF2013CommandId_ExchangeDataCmpr:
                    throw new NotImplementedException(
                        "The functionality for the feature \"ExchangeDataCmpr\" has not been implemented yet."
                    );
                case (uint) FtIF2013CommandId.ftIF2013CommandId_StopOnline:
                    return new ResponseStopOnline();
                case (uint) FtIF2013CommandId.ftIF2013CommandId_StartCameraOnline:
                    throw new NotImplementedException(
                        "The functionality for the feature \"StartCameraOnline\" has not been implemented yet."
                    );
                case (uint) FtIF2013CommandId.ftIF2013CommandId_StopCameraOnline:
                    throw new NotImplementedException(
                        "The functionality for the feature \"StopCameraOnline\" has not been implemented yet."
                    );
                case (uint) FtIF2013CommandId.ftIF2013AcknowledgeId_CameraOnlineFrame:
                    throw new NotImplementedException(
                        "The functionality for the feature \"CameraOnlineFrame\" has not been implemented yet."
                    );
                // Reached for any ID outside FtIF2013CommandId. The exception propagates through
                // ResponseHandler.CreateResponse to its caller.
                default:
                    throw new Exception(
                        "Unknown ResponseId. Check if your ID is missing in ftIF2013ResponseId"
                    );
            }
        }
	}
}
