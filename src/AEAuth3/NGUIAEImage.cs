/*
 * Does the same composition playback as AEImage for an NGUI sprite widget. The texture source is
 * either an atlas or a standalone texture with a shader, and setting one clears the other. The
 * composition lists are dropped then, so they reload with matching sprite data. UpdateSpriteData
 * points footage files at atlas sprite UVs. PlayUpdate advances time and reruns the engine, and
 * OnFill appends the engine's quads to NGUI's vertex buffers.
 */
using System.IO;
using System.Collections.Generic;
using UnityEngine;

namespace AEAuth3
{
	[ExecuteInEditMode]
	[AddComponentMenu("NGUI/UI/NGUI AEAuth3 AEImage")]
	public class NGUIAEImage : UIBasicSprite, IRenderer
	{
		[SerializeField]
		protected SourceClip m_SourceClip = null;	// ソースクリップ
		[SerializeField]
		protected UIAtlas m_Atlas = null;			// アトラス
		[SerializeField]
		protected Texture m_Texture = null;         // 差し替え用テクスチャ
		[SerializeField]
		protected Shader m_Shader = null;           // 差し替え用レダリングシェーダー
		[SerializeField]
		protected int m_BlendingMode;				// ブレンド
		[SerializeField]
		protected bool m_AutoPlay = true;			// 自動再生
		[SerializeField]
		protected bool m_PlayLoop = true;			// ループ再生
		[SerializeField]
		protected float m_PlaySpeed = 1.0f;			// 再生速度
		[SerializeField]
		protected float m_PlayInTime = 0.0f;            // イン点
		[SerializeField]
		protected float m_PlayOutTime = float.MaxValue;	// アウト点
		[SerializeField]
		protected float m_PlayTime = 0.0f;			// 再生時刻

		protected int m_updateFrame = 0;            // 描画更新フレーム
		/// <summary>
		/// Holds the play time last given to the engine; PlayUpdate rebuilds whenever playTime
		/// differs from it.
		/// </summary>
		protected float m_updateTime = 0;           // 描画更新時刻
		protected int m_updateTick = 0;             // 描画更新番号
		protected bool m_vertsDirty = false;        // 頂点の再更新

		protected List<CompItem> m_compositions = null;     // コンポジション
		protected List<FootageItem> m_footages = null;		// フッテージ
		protected PlayEngine m_engine = null;				// プレイヤー

		//--------------------

		// アトラスを取得/設定する
		public UIAtlas atlas
		{
			get
			{
				return m_Atlas;
			}
			set
			{
				m_Atlas = value;

				// Only a non-null atlas clears the texture, shader and lists; assigning null
				// leaves the other source untouched.
				if (m_Atlas != null)
				{
					m_Texture = null;
					m_Shader = null;
					m_compositions = null;
					m_footages = null;
					SetVerticesDirty();
				}
			}
		}

		//--------------------

		// レンダリングマテリアルを取得する
		public override Material material { get { return (m_Atlas != null) ? m_Atlas.spriteMaterial : null; } }

		// メインテクスチャを取得/設定する
		public override Texture mainTexture
		{
			get
			{
				// An atlas takes precedence over a standalone texture.
				return (m_Atlas != null) ? m_Atlas.texture : m_Texture;
			}
			set
			{
				m_Texture = value;

				if (m_Texture != null)
				{
					m_Atlas = null;
					m_compositions = null;
					m_footages = null;
					SetVerticesDirty();
				}
			}
		}

		// レンダリングシェーダを取得/設定する

		public override Shader shader
		{
			get
			{
				if (m_Atlas != null) { return m_Atlas.spriteMaterial.shader; }

				// The shader is looked up once and cached in m_Shader; if Shader.Find returns
				// null, the next read searches again.
				if (m_Shader == null) { m_Shader = Shader.Find("Unlit/Premultiplied Colored"); }

				return m_Shader;
			}
			set
			{
				m_Shader = value;

				if (m_Shader != null)
				{
					m_Atlas = null;
					m_compositions = null;
					m_footages = null;
					SetVerticesDirty();
				}
			}
		}

		// アルファプレマルチ状態を取得するd

		public override bool premultipliedAlpha
		{
			get
			{
				if (m_Atlas != null) { return m_Atlas.premultipliedAlpha; }

				// Without an atlas, the widget reports premultiplied alpha.
				return true;
			}
		}

		//--------------------

		// ソースクリップを取得/設定する

		public SourceClip sourceClip
		{
			get { return m_SourceClip; }
			set { m_SourceClip = value; m_compositions = null; m_footages = null; SetVerticesDirty(); }
		}

		// ブレンディングモードを取得/設定する

		public byte blendingMode
		{
			get { return (byte)m_BlendingMode; }
			set { m_BlendingMode = value; SetVerticesDirty(); }
		}

		// 自動再生状態を取得/設定する

		public bool autoPlay
		{
			get { return m_AutoPlay; }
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
				SetVerticesDirty();
			}
		}

		// 最初のコンポジションを取得する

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
			get { CompItem comp = mainComposition; return (comp != null) ? comp.frameRate : 1; }
		}

		// 描画更新番号を取得する
		public int updateTick { get { return m_updateTick; } }

		//--------------------

		// コンポジションリストを取得する

		public List<CompItem> compositions
		{
			get
			{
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

		//--------------------

		// ピクセル等倍表示する

		public override void MakePixelPerfect()
		{
			CompItem comp = mainComposition;

			if (comp != null)
			{
				width = comp.width;
				height = comp.height;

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

			UpdateSpriteData();
		}

		// スプライトデータを更新する

		protected virtual void UpdateSpriteData()
		{
			if (m_footages != null)
			{
				Texture texture = mainTexture;

				if (m_Atlas != null && texture != null)
				{
					foreach (FootageItem footage in m_footages)
					{
						// Only footages with bit 0x10 of itemFlags are remapped. Each file name,
						// without its extension, is looked up as an atlas sprite, and files
						// without a sprite are skipped. Example: a sprite at x 64, y 0, size 32 in
						// a 256×256 texture gives u0 0.25, u1 0.375, v0 1.0 and v1 0.875, since v
						// is computed as 1 − y/height.
						if ((footage.itemFlags & 0x10) != 0 && footage.files != null)
						{
							foreach (FileSource file in footage.files)
							{
								string fileName = Path.GetFileNameWithoutExtension(file.name);
								UISpriteData rect = m_Atlas.GetSprite(fileName);

								if (rect == null) { continue; }

								file.id = 0;
								file.u0 = (float)(rect.x + 0) / texture.width;
								file.u1 = (float)(rect.x + rect.width) / texture.width;
								file.v0 = 1.0f - (float)(rect.y + 0) / texture.height;
								file.v1 = 1.0f - (float)(rect.y + rect.height) / texture.height;
							}
						}
					}
				}
			}
		}

		//--------------------

		// 頂点情報を再描画する

		public virtual void SetVerticesDirty()
		{
			// Routing through MarkAsChanged makes NGUI repaint and also raises m_vertsDirty for
			// PlayUpdate.
			MarkAsChanged();
		}

		public override void MarkAsChanged()
		{
			base.MarkAsChanged();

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

				// Deltas at or below 0.00001 count as zero and do not advance playback.
				if (delta <= 0.00001f) { delta = 0; }

				float time = playTime;

				if (autoPlay && 0 < delta)
				{
					// 有効な時刻範囲を計算する

					float timeBase = duration - 1.0f / frameRate + 0.000001f;
					float timeInTime = (float)System.Math.Max(0, System.Math.Min(timeBase, playInTime));
					float timeOutTime = (float)System.Math.Max(0, System.Math.Min(timeBase, playOutTime));

					if (timeInTime > timeOutTime)
					{
						float temp = timeInTime;
						timeInTime = timeOutTime;
						timeOutTime = temp;
					}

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

				if (playTime != time)
				{
					playTime = time;
				}
			}

			if (m_vertsDirty == true || m_updateTime != playTime)
			{
				// SetVerticesDirty raises m_vertsDirty again, so the flag must be cleared after
				// it; otherwise every later call would rebuild.
				SetVerticesDirty();

				m_vertsDirty = false;

				m_updateTime = playTime;

				if (m_compositions == null)
				{
					ReloadComposition();
				}

				CompItem comp = (m_compositions != null && m_compositions.Count > 0) ? m_compositions[0] : null;

				if (comp != null)
				{
					// 表示領域を作る

					Vector2 offset = pivotOffset;

					// Builds the same kind of layout matrix as AEImage, using NGUI width, height
					// and pivotOffset. Example: a 200×100 widget with pivot (0.5, 0.5) and a
					// 400×200 composition gives offset (−0.5, 0.5), m03 = −100 and m13 = 50. With
					// a horizontal flip, m00 turns positive ×−1 and offset.x becomes 0.5, so
					// composition x = 0 maps to the right edge.
					Matrix4x4 matrix = Matrix4x4.identity;
					matrix.m00 = (float)width / comp.width;
					matrix.m11 = (float)-height / comp.height;

					if (mFlip == UIBasicSprite.Flip.Horizontally || mFlip == UIBasicSprite.Flip.Both) { matrix.m00 = -matrix.m00; offset.x = 1.0f - offset.x; } else { offset.x = -offset.x; }
					if (mFlip == UIBasicSprite.Flip.Vertically || mFlip == UIBasicSprite.Flip.Both) { matrix.m11 = -matrix.m11; offset.y = -offset.y; } else { offset.y = 1.0f - offset.y; }

					matrix.m22 = (Mathf.Abs(matrix.m00) + Mathf.Abs(matrix.m11)) * 0.5f;
					matrix.m03 = width * offset.x;
					matrix.m13 = height * offset.y;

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
					m_engine = null;
				}
			}
		}

		//--------------------

		protected override void OnEnable()
		{
			base.OnEnable();

			// Enabling marks the vertices dirty, so the next update rebuilds them.
			m_vertsDirty = true;
		}

		protected override void OnUpdate()
		{
			base.OnUpdate();

			// NGUI's per-widget update drives playback each frame.
			PlayUpdate();
		}

		public override void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
		{
			// The buffer size is recorded before appending, so onPostFill receives the index where
			// this widget's vertices begin.
			int start = verts.size;

			// メッシュを生成して与えていく

			PlayUpdate();

			if (m_engine != null)
			{
				// Each VertexData adds four positions, four matching UVs and its single colour
				// four times, keeping the three buffers in step.
				foreach (VertexData rectdata in m_engine.Vertices)
				{
					verts.Add(rectdata.point0);
					verts.Add(rectdata.point1);
					verts.Add(rectdata.point2);
					verts.Add(rectdata.point3);

					uvs.Add(rectdata.uv0);
					uvs.Add(rectdata.uv1);
					uvs.Add(rectdata.uv2);
					uvs.Add(rectdata.uv3);

					cols.Add(rectdata.color);
					cols.Add(rectdata.color);
					cols.Add(rectdata.color);
					cols.Add(rectdata.color);
				}
			}

			if (onPostFill != null)
			{
				onPostFill(this, start, verts, uvs, cols);
			}
		}
	}
}
