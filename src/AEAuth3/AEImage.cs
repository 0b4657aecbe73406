/*
 * Plays back the compositions of a SourceClip as a Unity UI graphic. The composition and footage
 * lists are loaded lazily from a copy of the clip. PlayUpdate advances the play time at most once
 * per frame. When the vertices are dirty, it hands the first composition, a layout matrix, the
 * colour and the time to a PlayEngine, whose quads OnPopulateMesh turns into triangles.
 * SetVerticesDirty raises m_vertsDirty and PlayUpdate consumes it, and m_updateTick counts engine
 * rebuilds so other components can tell when layer data changed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;
using UnityEngine.UI;

namespace AEAuth3
{
    [ExecuteInEditMode]
    [AddComponentMenu("UI/AEAuth3 AEImage")]
    [RequireComponent(typeof(CanvasRenderer))]
    public class AEImage : MaskableGraphic, IRenderer
    {
        [SerializeField]
        protected SourceClip m_SourceClip;                  // ソースクリップ
        [SerializeField]
        protected Texture m_Texture;                        // 差し替え用テクスチャ
        [SerializeField]
        protected int m_BlendingMode;                       // ブレンド
        [SerializeField]
        protected bool m_AutoPlay = true;                   // 自動再生
        [SerializeField]
        protected bool m_PlayLoop = true;                   // ループ再生
        [SerializeField]
        protected float m_PlaySpeed = 1.0f;                 // 再生速度
        [SerializeField]
        protected float m_PlayInTime = 0.0f;                // イン点
        [SerializeField]
        protected float m_PlayOutTime = float.MaxValue;		// アウト点
        [SerializeField]
        protected float m_PlayTime = 0.0f;                  // 再生時刻

        /// <summary>
        /// Holds the Time.frameCount of the last time advance, so playTime moves once per frame
        /// even though PlayUpdate is reached from Update, OnPopulateMesh and GetLayerTransform.
        /// </summary>
        protected int m_updateFrame = 0;                    // 描画更新フレーム
        /// <summary>
        /// Incremented after each engine rebuild; readers keep their own copy and compare it to
        /// detect new layer transforms, as AELayerConstraint does.
        /// </summary>
        protected int m_updateTick = 0;                     // 描画更新番号
        /// <summary>
        /// Set by the SetVerticesDirty override and cleared by PlayUpdate before it reruns the
        /// engine, so one rebuild serves any number of dirty calls.
        /// </summary>
        protected bool m_vertsDirty = false;                // 頂点の再更新

        /// <summary>
        /// A null list means "not loaded yet"; the getters and PlayUpdate reload from m_SourceClip
        /// when they find it null.
        /// </summary>
        protected List<CompItem> m_compositions = null;     // コンポジション
        protected List<FootageItem> m_footages = null;      // フッテージ
        /// <summary>
        /// Created on first use and set back to null when there is no composition, which makes
        /// OnPopulateMesh emit nothing and GetLayerTransform return null.
        /// </summary>
        protected PlayEngine m_engine = null;               // プレイヤー

        // デフォルトマテリアルを取得する
        protected static Material s_DefaultMaterial = null;

        //--------------------
        // デフォルトマテリアルを取得する

        public static Material GetDefaultMaterial()
        {
            // The material is cached in a static field, so the Resources lookup runs once; if the
            // load returns null, the next call tries again.
            if (s_DefaultMaterial == null)
            {
                s_DefaultMaterial = (Material)Resources.Load("Materials/UI-Unlit-Transparent Premultiplied", typeof(Material));
            }

            return s_DefaultMaterial;
        }

        //--------------------

        // デフォルトマテリアルを取得する
        public override Material defaultMaterial { get { return GetDefaultMaterial(); } }

        // メインテクスチャを取得する
        public override Texture mainTexture { get { return m_Texture; } }

        // テクスチャを取得/設定する

        public Texture texture
        {
            get { return m_Texture; }
            // A texture change only dirties the material; the geometry is left as is.
            set { m_Texture = value; SetMaterialDirty(); }
        }

        // ソースクリップを取得/設定する

        public SourceClip sourceClip
        {
            get { return m_SourceClip; }
            // Clearing both lists makes the next access reload them from the new clip rather than
            // keep the old one's data.
            set { m_SourceClip = value; m_compositions = null; m_footages = null; SetVerticesDirty(); }
        }

        // ブレンディングモードを取得/設定する

        public byte blendingMode
        {
            // Stored as an int but exposed as a byte, so a serialized value above 255 is truncated
            // by the cast (256 reads as 0).
            get { return (byte)m_BlendingMode; }
            set { m_BlendingMode = value; SetVerticesDirty(); }
        }

        // 自動再生状態を取得/設定する

        public bool autoPlay
        {
            get { return m_AutoPlay; }
            // The playback settings do not dirty anything; they only change how PlayUpdate
            // advances time on later frames.
            set { m_AutoPlay = value; }
        }

        // ループ再生状態を取得/設定する
        public bool playLoop
        {
            get { return m_PlayLoop; }
            set { m_PlayLoop = value; }
        }

        // 再生速度を取得/設定する

        public float playSpeed
        {
            get { return m_PlaySpeed; }
            set { m_PlaySpeed = value; }
        }

        // イン点を取得/設定する
        public float playInTime
        {
            get { return m_PlayInTime; }
            set { m_PlayInTime = value; }
        }

        // アウト点を取得/設定する

        public float playOutTime
        {
            get { return m_PlayOutTime; }
            set { m_PlayOutTime = value; }
        }

        // 再生時刻を取得/設定する

        public float playTime
        {
            get { return m_PlayTime; }
            set
            {
                m_PlayTime = value;
                // Dirtying here makes a manually set time take effect on the next PlayUpdate even
                // when autoPlay is off.
                SetVerticesDirty();
            }
        }

        // 先頭のコンポジションを取得する

        public CompItem mainComposition
        {
            get { return GetComposition(0); }
        }

        // 再生時間を取得する

        public float duration
        {
            get { CompItem comp = mainComposition; return (comp != null) ? comp.duration : 0.0f; }
        }

        // フレームレートを取得する

        public float frameRate
        {
            // Falling back to 1 keeps the 1 / frameRate step in PlayUpdate from dividing by zero.
            get { CompItem comp = mainComposition; return (comp != null) ? comp.frameRate : 1; }
        }

        // 描画更新番号を取得する
        public int updateTick { get { return m_updateTick; } }

        // コンポジションリストを取得する

        public List<CompItem> compositions
        {
            get
            {
                // A missing list with a clip assigned triggers a reload of both lists together,
                // plus a rebuild.
                if (m_compositions == null && m_SourceClip != null)
                {
                    ReloadComposition();
                    SetVerticesDirty();
                }

                return m_compositions;
            }
        }

        // フッテージリストを取得する

        public List<FootageItem> footages
        {
            get
            {
                if (m_footages == null && m_SourceClip != null)
                {
                    ReloadComposition();
                    SetVerticesDirty();
                }

                return m_footages;
            }
        }

        // コンポジションを取得する

        public CompItem GetComposition(int index)
        {
            List<CompItem> list = compositions;
            // An out-of-range index or missing list yields null instead of throwing.
            return (list != null && 0 <= index && index < list.Count) ? list[index] : null;
        }

        // フッテージを取得する

        public FootageItem GetFootage(int index)
        {
            List<FootageItem> list = footages;
            return (list != null && 0 <= index && index < list.Count) ? list[index] : null;
        }

        // コンポジションを取得する

        public virtual CompItem GetComposition(string compName)
        {
            return Util.GetComposition(compositions, compName);
        }

        // フッテージを取得する

        public virtual FootageItem GetFootage(string footageName)
        {
            return Util.GetFootage(footages, footageName);
        }

        // レイヤーを取得する

        public virtual Layer GetLayer(string layerName)
        {
            return Util.GetLayer(compositions, layerName);
        }

        // レイヤー変形情報を取得する

        public virtual LayerTransform GetLayerTransform(Layer layer)
        {
            if (layer != null)
            {
                // The playback state is brought up to date first, so the returned transform
                // matches the current frame's time and any pending edits.
                PlayUpdate();

                if (m_engine != null)
                {
                    return m_engine.GetLayerTransform(layer);
                }
            }

            return null;
        }

        // レイヤーフッテージを設定する

        public virtual bool SetLayerFootage(string layerName, string footageName)
        {
            bool res = Util.SetLayerFootage(compositions, layerName, footages, footageName);

            if (res == true)
            {
                SetVerticesDirty();
            }

            return res;
        }

        // レイヤー可視状態を設定する

        public virtual bool SetLayerVisible(string layerName, bool visible)
        {
            bool res = Util.SetLayerVisible(compositions, layerName, visible);

            if (res == true)
            {
                SetVerticesDirty();
            }

            return res;
        }

        // ピクセル等倍表示する

        public override void SetNativeSize()
        {
            CompItem comp = mainComposition;

            if (comp != null)
            {
                // Collapsing anchorMax onto anchorMin makes sizeDelta the actual rect size, so the
                // rect becomes exactly the composition's pixel size.
                rectTransform.anchorMax = rectTransform.anchorMin;
                rectTransform.sizeDelta = new Vector2(comp.width, comp.height);

                SetVerticesDirty();
            }
        }

        // コンポジションを設定する

        public virtual void SetComposition(List<CompItem> compositions, List<FootageItem> footages)
        {
            m_compositions = compositions;
            m_footages = footages;
            UpdateSpriteData();
            SetVerticesDirty();
        }

        // コンポジションを再読み込みする

        public virtual void ReloadComposition()
        {
            if (m_SourceClip != null)
            {
                // The lists are taken from an instantiated copy of the clip, and the copy object
                // is removed at once; DestroyImmediate is used because Destroy is not allowed in
                // edit mode.
                SourceClip clip = UnityEngine.Object.Instantiate(m_SourceClip);

                m_compositions = clip.compositions;
                m_footages = clip.footages;

                UnityEngine.Object.DestroyImmediate(clip);
            }
            else
            {
                m_compositions = null;
                m_footages = null;
            }

            // A hook for subclasses, called after every load or SetComposition; it does nothing
            // here.
            UpdateSpriteData();
        }

        // スプライトデータを更新する

        protected virtual void UpdateSpriteData()
        {
        }

        //--------------------

        // 頂点情報を再描画する
        public override void SetVerticesDirty()
        {
            base.SetVerticesDirty();

            // The flag is raised after the base call, so the next PlayUpdate knows it must rerun
            // the engine.
            m_vertsDirty = true;
        }

        // 再生状態を更新する
        public virtual void PlayUpdate()
        {
            // 再生時刻更新

            if (m_updateFrame != Time.frameCount)
            {
                m_updateFrame = Time.frameCount;

                float delta = Time.deltaTime;
                float time = playTime;

                if (autoPlay && 0 < delta)
                {
                    // 有効な時刻範囲を計算する

                    float timeBase = duration - 1.0f / frameRate + 0.000001f;
                    // In and out points are clamped into [0, start of last frame]. Example:
                    // duration 2 s at 30 fps gives timeBase ≈ 2 − 0.0333 + 0.000001 ≈ 1.9667, so
                    // the default out point float.MaxValue becomes 1.9667. With no composition,
                    // timeBase is negative and both points clamp to 0.
                    float timeInTime = (float)Math.Max(0, Math.Min(timeBase, playInTime));
                    float timeOutTime = (float)Math.Max(0, Math.Min(timeBase, playOutTime));

                    // Swapping lets a reversed in/out pair still define a valid range.
                    if (timeInTime > timeOutTime)
                    {
                        float temp = timeInTime;
                        timeInTime = timeOutTime;
                        timeOutTime = temp;
                    }

                    // Example: time 1.95, speed 1, delta 0.033 gives 1.983, which exceeds 1.9667.
                    // With looping it jumps to the in point, dropping the overshoot; without
                    // looping it stops at 1.9667. Negative speeds test the in point instead.
                    time += playSpeed * delta;

                    if (playSpeed < 0)
                    {
                        if (time < timeInTime)
                        {
                            if (playLoop == true) { time = timeOutTime; }
                            else { time = timeInTime; }
                        }
                    }
                    else
                    {
                        if (time > timeOutTime)
                        {
                            if (playLoop == true) { time = timeInTime; }
                            else { time = timeOutTime; }
                        }
                    }
                }

                // Assigning only on change matters because the setter dirties the vertices; an
                // unchanged time causes no rebuild.
                if (playTime != time)
                {
                    playTime = time;
                }
            }

            // 再生状態更新

            if (m_vertsDirty == true)
            {
                m_vertsDirty = false;

                if (m_compositions == null)
                {
                    // This covers lists nulled by the sourceClip setter since the last access.
                    ReloadComposition();
                }

                CompItem comp = (m_compositions != null && m_compositions.Count > 0) ? m_compositions[0] : null;

                if (comp != null)
                {
                    RectTransform rectTrans = rectTransform;

                    // The matrix maps composition pixels into rect space with y flipped. Example:
                    // rect 200×100, pivot (0.5, 0.5), composition 400×200 gives m00 = 0.5, m11 =
                    // −0.5, m22 = 0.5 (the average scale for depth), m03 = −100 and m13 = 50, so
                    // composition (0,0) lands on the rect's top-left corner.
                    Matrix4x4 matrix = Matrix4x4.identity;
                    matrix.m00 = rectTrans.rect.width / comp.width;
                    matrix.m11 = -rectTrans.rect.height / comp.height;
                    matrix.m22 = (Math.Abs(matrix.m00) + Math.Abs(matrix.m11)) * 0.5f;
                    matrix.m03 = rectTrans.rect.width * -rectTrans.pivot.x;
                    matrix.m13 = rectTrans.rect.height * (1.0f - rectTrans.pivot.y);

                    if (m_engine == null)
                    {
                        m_engine = new PlayEngine();
                    }

                    // 再生状態を更新する
                    m_engine.PlayUpdate(this, comp, matrix, color, playTime, blendingMode);

                    m_updateTick++;
                }
                else
                {
                    // Dropping the engine discards the previous quads when the clip has no
                    // compositions.
                    m_engine = null;
                }
            }
        }

        //--------------------

        protected virtual void Update()
        {
            // This drives playback every frame, including in edit mode because of
            // ExecuteInEditMode.
            PlayUpdate();
        }

        //--------------------

        // メッシュを生成する

        protected override void OnPopulateMesh(Mesh toFill)
        {
            // メッシュを生成して与えていく

            PlayUpdate();

            if (m_engine != null)
            {
                using (VertexHelper vh = new VertexHelper())
                {
                    int index = 0;

                    // Each VertexData supplies four corners; triangles 0-1-2 and 2-3-0 cover the
                    // quad, and index moves on by four for the next one.
                    foreach (VertexData rectdata in m_engine.Vertices)
                    {
                        vh.AddVert(rectdata.point0, rectdata.color, rectdata.uv0);
                        vh.AddVert(rectdata.point1, rectdata.color, rectdata.uv1);
                        vh.AddVert(rectdata.point2, rectdata.color, rectdata.uv2);
                        vh.AddVert(rectdata.point3, rectdata.color, rectdata.uv3);

                        vh.AddTriangle(index + 0, index + 1, index + 2);
                        vh.AddTriangle(index + 2, index + 3, index + 0);

                        index += 4;
                    }

                    vh.FillMesh(toFill);
                }
            }
        }

        //--------------------

        // レイキャストに対するパス判定を行う

        public override bool Raycast(Vector2 sp, Camera eventCamera)
        {
            // Returns false in every case, so this graphic never registers or blocks pointer hits.
            return false;
        }
    }
}
