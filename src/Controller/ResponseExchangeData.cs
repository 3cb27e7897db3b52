using System.Collections.Generic;

namespace Controller
{
    /// <summary>
    /// Class for response ExchangeData.
    /// Sets the responseId and all the values according to the command from the Txt with the current robots state.
    /// </summary>
    class ResponseExchangeData : Response
    {
        #region private fields
        /// <summary>
        /// Each trigger and motor command id fills 2 bytes, at offsets 0, 2 and 4, so three motors
        /// use 6 of the bytes in each array.
        /// </summary>
        private byte[] m_universalInputs = new byte[16];
        private byte[] m_counter_input = new byte[8];
        private byte[] m_counter_value = new byte[8];
        private byte[] m_counter_command_id = new byte[8];
        private byte[] m_motor_command_id = new byte[8];
        private byte[] m_sound_command_id = new byte[2];
        /// <summary>
        /// All five entries refer to the same IR array, so writing to one entry changes all five.
        /// </summary>
        private byte[][] m_ir = new byte[5][];
        private byte[] IR = new byte[5];
        #endregion

        #region public constructors
        public ResponseExchangeData()
            : base(ftIF2013ResponseId.ftIF2013ResponseId_ExchangeData)
        {
            for (int i = 0; i < m_ir.Length; i++)
            {
                m_ir[i] = IR;
            }
        }
        #endregion

        #region override methods
        /// <summary>
        /// Writing the Motor triggers into the response
        /// </summary>
        public override void WriteTriggers(bool rotationTrigger, bool verticalTrigger, bool horizontalTrigger)
        {
            TxtUtil.CopyTo(m_universalInputs, TxtUtil.ToByteArray(rotationTrigger), 0);
            TxtUtil.CopyTo(m_universalInputs, TxtUtil.ToByteArray(verticalTrigger), 2);
            TxtUtil.CopyTo(m_universalInputs, TxtUtil.ToByteArray(horizontalTrigger), 4);
        }

        /// <summary>
        /// Writing the Motor IDs into the response
        /// </summary>
        public override void WriteMotorID(int rotationCommandId, int verticalCommandId, int horizontalCommandId)
        {
            TxtUtil.CopyTo(m_motor_command_id, TxtUtil.ToByteArray(rotationCommandId), 0);
            TxtUtil.CopyTo(m_motor_command_id, TxtUtil.ToByteArray(verticalCommandId), 2);
            TxtUtil.CopyTo(m_motor_command_id, TxtUtil.ToByteArray(horizontalCommandId), 4);
        }

        /// <summary>
        /// This object converts itself into a byte array, to return it to the txt
        /// </summary>
        public override byte[] ToByteArray()
        {
            byte[] response = new byte[0];
            response = TxtUtil.ConcatToEnd(response, base.ToByteArray());
            response = TxtUtil.ConcatToEnd(response, this.m_universalInputs);
            response = TxtUtil.ConcatToEnd(response, this.m_counter_input);
            response = TxtUtil.ConcatToEnd(response, this.m_counter_value);
            response = TxtUtil.ConcatToEnd(response, this.m_counter_command_id);
            response = TxtUtil.ConcatToEnd(response, this.m_motor_command_id);
            response = TxtUtil.ConcatToEnd(response, this.m_sound_command_id);
            for (int i = 0; i < this.m_ir.Length; i++)
            {
                response = TxtUtil.ConcatToEnd(response, this.m_ir[i]);
            }

            return response;
        }
        #endregion
    }
}
