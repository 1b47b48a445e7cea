using UnityEngine;

namespace HoneyComb
{
    public partial class Hex
    {
        /// <summary>
        /// The texture coordinate of a world point within this hex's texture square; false when
        /// the hex has no terrain or the point is outside.
        /// </summary>
        public bool GetTextureUV(Vector2 worldPos, out Vector2 textureUV)
        {
            textureUV = Vector2.zero;
            if (!TextureContains(worldPos))
            {
                return false;
            }
            textureUV = new Vector2((worldPos.x - textureWorldRect.xMin) / textureWorldRect.width,
                (worldPos.y - textureWorldRect.yMin) / textureWorldRect.height);
            return true;
        }
    }//endof Hex
}
