// Stand-in for Simple Sprite Packer's SPSpriteInfo (plug-in not present): a serialisable holder; src reads none of its values.
namespace SimpleSpritePacker
{
    [System.Serializable]
    public class SPSpriteInfo { }
}
