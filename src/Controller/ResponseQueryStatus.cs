/*
 * Builds the QueryStatus reply. It contains the response ID from the base class, followed by a
 * 16-byte device name field and a 4-byte version field. Both fields are filled from Constants each
 * time the reply is serialized.
 */
using System;

namespace Controller
{
    /// <summary>
    /// Class for response QueryStatus.
    /// Sets the responseId, the deviceName and its version.
    /// </summary>
    class ResponseQueryStatus : Response
    {
        #region private fields
        private byte[] m_id = new byte[4];
        private byte[] m_devicename = new byte[16];
        private byte[] m_version = new byte[4];
        #endregion

        #region public constructors
        public ResponseQueryStatus()
            : base(ftIF2013ResponseId.ftIF2013ResponseId_QueryStatus)
        {
            m_id = base.ToByteArray();
        }
        #endregion

        #region private methods
        private void WriteDeviceName()
        {
            // The encoded device name is written into the buffer that was allocated with 16 bytes.
            TxtUtil.FillByteArray(ref m_devicename, TxtUtil.ToByteArray(Constants.Devicename));
        }

        private void WriteVersion()
        {
            TxtUtil.FillByteArray(ref m_version, TxtUtil.ToByteArray(Constants.Version));
        }
        #endregion

        #region override methods
        /// <summary>
        /// The concatenation order is the byte order on the wire: ID, then name, then version.
        /// Calling this again rewrites the same constant values, so the output stays the same.
        /// </summary>
        public override byte[] ToByteArray()
        {
            byte[] response = new byte[0];

            WriteDeviceName();
            WriteVersion();

            response = TxtUtil.ConcatToEnd(response, base.ToByteArray());
            response = TxtUtil.ConcatToEnd(response, this.m_devicename);
            response = TxtUtil.ConcatToEnd(response, this.m_version);

            return response;
        }
        #endregion
    }
}
