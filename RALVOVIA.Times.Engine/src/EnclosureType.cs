namespace RALVOVIA.Times.Engine
{
    /// <summary>
    /// Enumeration describing possible type of enclosure.
    /// </summary>
    public enum EnclosureType
    {
        /// <summary>
        /// Unknown enclosure.
        /// </summary>
        Unknown,
        /// <summary>
        /// Raw HTML web content.
        /// </summary>
        Text,
        /// <summary>
        /// An image.
        /// </summary>
        Image,
        /// <summary>
        /// A sound.
        /// </summary>
        Audio,
        /// <summary>
        /// An animation.
        /// </summary>
        Video,
        /// <summary>
        /// Used to transfer data that does not fall under other types.
        /// </summary>
        Application,
        /// <summary>
        /// URL of web content.
        /// </summary>
        Url,
        /// <summary>
        /// A message.
        /// </summary>
        Message,
        /// <summary>
        /// A model (3D object)
        /// </summary>
        Model,
        /// <summary>
        /// Composite document
        /// </summary>
        Multipart
    }
}
