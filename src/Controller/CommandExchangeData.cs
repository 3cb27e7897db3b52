using System;
using System.Buffers.Binary;

namespace Controller
{
    /// <summary>
    /// Class that handles the commandId for exchanging data with Robo Pro.
    /// After the 4-byte id come little-endian int16 values: 8 PWM outputs (O1-O8), 4 motor master
    /// values, 4 motor distances, 4 motor command ids and 4 counter-reset command ids, then the
    /// uint16 sound command id, index and repeat. Rotation is M1 (O1/O2), vertical M2 (O3/O4),
    /// horizontal M3 (O5/O6); the vacuum pump is O7 and the valve O8.
    /// </summary>
    class CommandExchangeData : Command
    {
        #region private fields
        private short[] m_pwmOutputValues = new short[8];
        private short[] m_motor_distance = new short[4];
        private short[] m_motor_command_id = new short[4];
        #endregion

        #region override methods
        public override void ByteArray2Object(byte[] message)
        {
            base.ByteArray2Object(message);
            ReadValues(message, 4, m_pwmOutputValues);
            // the 4 motor master values at offset 20 are not simulated
            ReadValues(message, 28, m_motor_distance);
            ReadValues(message, 36, m_motor_command_id);
        }

        public override bool GetVacuumPumpState() { return m_pwmOutputValues[6] != 0; }
        public override bool GetValveState() { return m_pwmOutputValues[7] != 0; }
        public override int GetRotationPace() { return GetPace(0); }
        public override int GetRotationCommandId() { return m_motor_command_id[0]; }
        public override int GetRotationTicks() { return m_motor_distance[0]; }
        public override int GetVerticalPace() { return GetPace(1); }
        public override int GetVerticalCommandId() { return m_motor_command_id[1]; }
        public override int GetVerticalTicks() { return m_motor_distance[1]; }
        public override int GetHorizontalPace() { return GetPace(2); }
        public override int GetHorizontalCommandId() { return m_motor_command_id[2]; }
        public override int GetHorizontalTicks() { return m_motor_distance[2]; }
        #endregion

        #region private methods
        /// <summary>
        /// A motor's pace is the first output of its pair less the second.
        /// </summary>
        private int GetPace(int motor)
        {
            return m_pwmOutputValues[2 * motor] - m_pwmOutputValues[2 * motor + 1];
        }

        private static void ReadValues(byte[] message, int offset, short[] values)
        {
            for (int i = 0; i < values.Length; i++)
            {
                values[i] = BinaryPrimitives.ReadInt16LittleEndian(message.AsSpan(offset + 2 * i));
            }
        }
        #endregion
    }
}
