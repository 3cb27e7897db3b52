using UnityEngine;
using System.Linq;
using System.Text;


namespace Controller
{
    /// <summary>
    /// Class that handles the commandId for connecting to Robo Pro.
    /// It copies the byte[] into all variables from the object.
    /// </summary>
    class CommandStartOnline : Command
    {
        /// <summary>
        /// Reads the name from bytes 4 to 67, right after the 4-byte id, and strips trailing NUL
        /// padding before comparing it with "Online". A shorter message yields a shorter name,
        /// which then fails the match.
        /// </summary>
        public bool checkMessageName(byte[] message)
        {
            string correctMessageName = "Online";
            // skip the first 4 bytes of the header
            byte[] messageName = message
                                            .Skip(4) // Skip the first 4 elements and take 64 from 
                                            .Take(64) // there, stop of we got all 64
                                            .ToArray();
            string receivedMessageName = Encoding.Default.GetString(messageName).TrimEnd('\0');

            Debug.Log("Message Name: " + receivedMessageName);

            if(receivedMessageName.Equals(correctMessageName)) 
            {
                Debug.Log("Name was correct");
                return true;
            } 
            else
            {
                Debug.Log("Name did not match");
                return false;
            }
        }
    }
}
