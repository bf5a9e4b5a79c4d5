// Stand-in for Unity's Sprite, Texture2D and Animator, only what the hub's scripts and stubs/Davinci
// use. Not Unity's code: a texture keeps its size, nothing is drawn, and an animator only reports the
// clip that the scene gives it.
using StbImageSharp;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        /// <summary>
        /// A blank texture of this size.
        /// </summary>
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// Decodes PNG or JPEG bytes into this texture; false when they are no image.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length == 0 || !ImageInfo.FromStream(new System.IO.MemoryStream(data)).HasValue)
            {
                return false;
            }
            ImageResult image = ImageResult.FromMemory(data, ColorComponents.RedGreenBlueAlpha);
            width = image.Width;
            height = image.Height;
            return true;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture };
        }
    }

    public class AnimationClip : Object
    {
        public float length { get; private set; }

        /// <summary>
        /// Stand-in only: a clip of this length, as an imported animation would be.
        /// </summary>
        public AnimationClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip { get; internal set; }
    }

    public class Animator : Behaviour
    {
        /// <summary>
        /// Stand-in only: the clip that the animator's state plays on layer 0.
        /// </summary>
        public AnimationClip playingClip;

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            return layerIndex == 0 && playingClip != null ? new[] { new AnimatorClipInfo { clip = playingClip } } : new AnimatorClipInfo[0];
        }
    }
}
