namespace RingMenuForOS
{
    /// <summary>
    /// Sounds of a skin's metadata item, as wave file paths relative to the skin folder. The item
    /// carries it in its Tag.
    /// </summary>
    class SoundSetting
    {
        /// <summary>
        /// Played when the item runs.
        /// </summary>
        public string ActionWaveSound { get { return _actionWaveSound; } set { _actionWaveSound = value; } }
        private string _actionWaveSound = "";

        /// <summary>
        /// Played when the item is selected.
        /// </summary>
        public string EnterWaveSound { get { return _enterWaveSound; } set { _enterWaveSound = value; } }
        private string _enterWaveSound = "";
    }
}
