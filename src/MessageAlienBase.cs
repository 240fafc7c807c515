public class MessageAlienBase : MessageBase
{
    /// <summary>
    /// Alien messages wait for the player rather than advancing when their time runs out.
    /// </summary>
    public MessageAlienBase() : base()
    {
        _autoProgress = false;
    }

    public MessageAlienBase(System.Xml.Linq.XElement xml)
        :base(xml)
    {
        // Do not auto-progress the alien activities; need to wait until we can display them all
        _autoProgress = false;
    }
}
