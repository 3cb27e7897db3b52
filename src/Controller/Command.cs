namespace Controller
{
    /// <summary>
    /// Base of the received commands. The ExchangeData getters give neutral values here, since
    /// only CommandExchangeData carries them.
    /// </summary>
    public class Command
    {
        #region private fields
        protected byte[] m_message = new byte[0];
        #endregion

        #region public methods
        /// <summary>
        /// Copies the received message into the object.
        /// </summary>
        public virtual void ByteArray2Object(byte[] message)
        {
            this.m_message = (byte[])message.Clone();
        }

        public virtual bool GetVacuumPumpState() { return false; }
        public virtual bool GetValveState() { return false; }
        public virtual int GetRotationPace() { return 0; }
        public virtual int GetRotationCommandId() { return 0; }
        public virtual int GetRotationTicks() { return 0; }
        public virtual int GetVerticalPace() { return 0; }
        public virtual int GetVerticalCommandId() { return 0; }
        public virtual int GetVerticalTicks() { return 0; }
        public virtual int GetHorizontalPace() { return 0; }
        public virtual int GetHorizontalCommandId() { return 0; }
        public virtual int GetHorizontalTicks() { return 0; }
        #endregion
    }
}
