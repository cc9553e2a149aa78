namespace dorridor
{
    /// <summary>
    /// Config values read from text.
    /// </summary>
    public static class Config
    {
        /// <summary>
        /// A config value of type T that fills itself from its text.
        /// </summary>
        public abstract class Value<T>
        {
            protected T m_value;

            public abstract void Deserialize(string text);
        }
    }
}
