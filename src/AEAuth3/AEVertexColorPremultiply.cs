/*
 * Premultiplies a built mesh's vertex colours by their alpha; in add mode, the alpha is replaced
 * by 2 so that value marks the vertices. Only the Mesh overload changes anything.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace AEAuth3
{
    [ExecuteInEditMode]
    [AddComponentMenu("UI/Effects/AEAuth3 AEVertexColorPremultiply")]
    public class AEVertexColorPremultiply : BaseMeshEffect
    {
        [SerializeField]
        protected bool m_BlendingAdd;	// ブレンディングモード

        // 加算半透明状態を取得/設定する
        public bool blendingAdd
        {
            get { return m_BlendingAdd; }
            set { m_BlendingAdd = value; graphic.SetVerticesDirty(); }
        }

        //--------------------

        static Color32 premult(Color32 c, bool add)
        {
            // This uses integer maths; for example, r 200 with a 128 gives 200 × 128 / 255 = 100.
            return new Color32((byte)(c.r * c.a / 255), (byte)(c.g * c.a / 255), (byte)(c.b * c.a / 255), add ? (byte)2 : c.a);
        }

        //--------------------

        // メッシュを書き換える
        public override void ModifyMesh(Mesh mesh)
        {
            if (IsActive() == true)
            {
                bool add = blendingAdd;
                Color32[] colors32 = mesh.colors32;

                if (colors32 == null || colors32.Length == 0) { return; }

                // The first colour's result is reused for every vertex equal to it, skipping
                // recomputation for meshes that share one colour.
                Color32 base32 = colors32[0];
                Color32 prem32 = premult(base32, add);

                colors32[0] = prem32;

                for (int i = 1; i < colors32.Length; i++)
                {
                    colors32[i] = (colors32[i].Equals(base32)) ? prem32 : premult(colors32[i], add);
                }

                mesh.colors32 = colors32;
            }
        }

        public override void ModifyMesh(VertexHelper vh)
        {
        }
    }
}
