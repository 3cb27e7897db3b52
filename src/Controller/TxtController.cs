using TMPro;
using UnityEngine;

namespace Controller
{
    public class TxtController : MonoBehaviour
    {
		private Logger _logger = SingletonBase<Logger>.Instance;
		private TcpServer _server;
		private CommandHandler _commandHandler;
        private ResponseHandler _responseHandler;
        private bool _endingSoftware = false;
        [SerializeField] TextMeshProUGUI _ipText;

		// Start is called before the first frame update
		void Start()
		{
            // Listens on TCP port 65000; RestartServer uses the same port.
            this._server = new TcpServer(65000, this);
            this._commandHandler = new CommandHandler();
            this._responseHandler = new ResponseHandler();

            this._ipText.text = this._server.GetLocalIPAddress();
		}

        /// <summary>
        /// Handle interaction with the Txt. Interprets the incoming commands and
        /// responds to the Txt.
        /// ftcommand from the txt to the TxtController get handled.
        /// </summary>
        public byte[] HandleInteraction(byte[] command)
        {
            this._commandHandler.HandleCommand(command);
            return this._responseHandler.CreateResponse(command);
        }

        public void OnApplicationQuit()
        {
            // Set before shutdown so a RestartServer triggered during quit does not start a new
            // server.
            this._endingSoftware = true;
            this._server.ShutDown();
        }
        public void RestartServer()
        {
            SingletonBase<RoboStatus>.Instance.SetOnline(false);
			if(!this._endingSoftware) {
                this._server.ShutDown();
                this._server = new TcpServer(65000, this);
            }
        }

        /// <summary>
        /// Sends the StopOnline response id, then marks the robot offline and restarts the server.
        /// </summary>
        public void ShutDownCommunication()
        {
            this._server.SendMessage(TxtUtil.Long2ByteArray((uint)ftIF2013ResponseId.ftIF2013ResponseId_StopOnline));
            this.RestartServer();
        }
    }
}
