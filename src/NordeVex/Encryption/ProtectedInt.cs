namespace NordeVex.Encryption
{
    /// <summary>
    /// An int kept obscured in memory: it is stored masked by a random value, beside a check copy.
    /// A stored value that no longer matches its check (changed from outside the game) reads as
    /// the default value given to the constructor.
    /// </summary>
    public struct ProtectedInt
    {
        private static readonly System.Random m_random = new System.Random();

        private readonly int m_mask;
        private readonly int m_masked;
        private readonly int m_check;
        private readonly int m_default;

        public ProtectedInt(int value, int defaultValue)
        {
            m_mask = m_random.Next(int.MinValue, int.MaxValue);
            m_masked = value ^ m_mask;
            m_check = ~m_masked;
            m_default = defaultValue;
        }

        private int value
        {
            get { return m_check == ~m_masked ? m_masked ^ m_mask : m_default; }
        }

        public static implicit operator int(ProtectedInt p)
        {
            return p.value;
        }

        public static implicit operator ProtectedInt(int value)
        {
            return new ProtectedInt(value, 0);
        }

        public static ProtectedInt operator ++(ProtectedInt p)
        {
            return new ProtectedInt(p.value + 1, p.m_default);
        }
    }
}
