/*
 * Keeps a GameObject in step with one layer of an NGUIAEImage. UpdateMatrix runs on enable and on
 * every Update, in edit mode too. It looks the layer up by name and looks it up again whenever the
 * player, its main composition or the name changes. The transform, colour and visibility are
 * recomputed only when the player's updateTick moves or a layer has just been found, and each
 * locked property is written only when it differs. While bound, the layer can be hidden from the
 * player's own drawing through bit 1 of its layerFlags.
 */
using UnityEngine;

namespace AEAuth3
{
	/// <summary>
	/// NGUI version of AELayerConstraint: pins this object's transform, UIWidget colour and
	/// visibility, and its children's active state, to one named layer of an NGUIAEImage.
	/// </summary>
	[ExecuteInEditMode]
	[AddComponentMenu("NGUI/UI/NGUI AEAuth3 AELayerConstraint")]
	public class NGUIAELayerConstraint : MonoBehaviour
	{
		[SerializeField]
		protected NGUIAEImage m_Player = null;
		[SerializeField]
		protected string m_LayerName;
		[SerializeField]
		protected bool m_LayerHide = true;
		[SerializeField]
		protected bool m_LockPosition = true;
		[SerializeField]
		protected bool m_LockRotation = true;
		[SerializeField]
		protected bool m_LockScale = true;
		[SerializeField]
		protected bool m_LockVisibility = true;
		[SerializeField]
		protected bool m_LockColor = true;

		protected Transform m_cachedTransform;
		protected NGUIAEImage m_cachedPlayer;
		protected CompItem m_cachedComp;
		protected Layer m_cachedLayer;
		protected UIWidget m_cachedWidget;

		protected string m_prevName;
		/// <summary>
		/// The layer's flags as they were when it was bound; bit 1 of this is what every restoring
		/// SetLayerHide call puts back.
		/// </summary>
		protected int m_origFlags;

		/// <summary>
		/// The last player updateTick handled; a different value means the player has moved on and
		/// the matrix must be worked out again.
		/// </summary>
		protected int m_updateTick;       // レイヤー更新フレーム

		protected Vector3 m_localPosition;
		protected Quaternion m_localRotation;
		protected Vector3 m_localScale;
		/// <summary>
		/// 1 shown, 0 not shown, -1 not yet worked out for the current layer; -1 forces a recompute
		/// even when the tick has not changed.
		/// </summary>
		protected int m_visible;
		protected Color m_color;

		// プレイヤー

		public NGUIAEImage player
		{
			get { return m_Player; }
			set { m_Player = value; }
		}

		//--------------------

		// レイヤーの表示状態を設定する

		void SetLayerHide(bool hide)
		{
			if (m_cachedPlayer != null && m_cachedLayer != null)
			{
				bool visible = ((m_cachedLayer.layerFlags & 1) != 0);

				// Writes only when bit 1 disagrees with the wanted state, so the player's vertices
				// are marked dirty only on a real change.
				if (visible == hide)
				{
					if (hide)
					{
						m_cachedLayer.layerFlags &= ~1;
					}
					else
					{
						m_cachedLayer.layerFlags |= 1;
					}

					m_cachedPlayer.SetVerticesDirty();
				}
			}
		}

		//--------------------

		// 行列を更新する
		public virtual void UpdateMatrix()
		{
			if (m_cachedTransform == null)
			{
				m_cachedTransform = transform;

				if (!m_cachedTransform)
				{
					return;
				}
			}

			// キャッシュ初期化

			if (m_cachedPlayer != player)
			{
				// Before the caches are dropped, the old layer's bit 1 goes back to how it was
				// when bound, so a switched-away layer is not left hidden.
				SetLayerHide((m_origFlags & 1) == 0);
				m_cachedPlayer = player;
				m_cachedComp = null;
				m_cachedLayer = null;
				m_cachedWidget = null;
			}

			if (!m_cachedPlayer)
			{
				return;
			}

			CompItem comp = m_cachedPlayer.mainComposition;

			if (m_cachedComp != comp || m_prevName != m_LayerName)
			{
				SetLayerHide((m_origFlags & 1) == 0);
				m_prevName = m_LayerName;
				m_cachedComp = comp;
				m_cachedLayer = m_cachedPlayer.GetLayer(m_LayerName);
				m_cachedWidget = null;

				if (m_cachedLayer != null)
				{
					m_cachedWidget = GetComponent<UIWidget>();
					m_origFlags = m_cachedLayer.layerFlags;
					m_visible = -1;
				}
			}

			if (m_cachedLayer == null)
			{
				return;
			}

			// 必要最小限の更新

			SetLayerHide(m_LayerHide);

			LayerTransform layerTransform = m_cachedPlayer.GetLayerTransform(m_cachedLayer);

			int updateTick = m_cachedPlayer.updateTick;

			if (m_updateTick != updateTick || m_visible == -1)
			{
				m_updateTick = updateTick;

				if (layerTransform != null && layerTransform.active == true)
				{
					m_visible = 1;

					m_color = m_cachedPlayer.color;
					m_color.a *= layerTransform.opacity;

					// Negating column 1 flips the layer's Y axis, because composition Y runs
					// downward; for a layer that isn't mirrored this reverses handedness, so
					// MatrixDecompose returns a negative X scale.
					Matrix4x4 matrix = m_cachedPlayer.transform.localToWorldMatrix * layerTransform.matrix;
					matrix.m01 = -matrix.m01;
					matrix.m11 = -matrix.m11;
					matrix.m21 = -matrix.m21;
					matrix.m31 = -matrix.m31;

					// Local values are relative to the parent, so the world matrix is moved into
					// the parent's space before it is split up.
					if (m_cachedTransform.parent)
					{
						matrix = m_cachedTransform.parent.worldToLocalMatrix * matrix;
					}

					Util.MatrixDecompose(ref matrix, out m_localScale, out m_localRotation, out m_localPosition);
				}
				else
				{
					// The last decomposed transform and colour stay in the fields and are still
					// applied by the locks below.
					m_visible = 0;
				}
			}

			if (m_LockScale == true)
			{
				if (m_cachedTransform.localScale != m_localScale)
				{
					m_cachedTransform.localScale = m_localScale;
				}
			}

			if (m_LockRotation == true)
			{
				if (m_cachedTransform.localRotation != m_localRotation)
				{
					m_cachedTransform.localRotation = m_localRotation;
				}
			}

			if (m_LockPosition == true)
			{
				if (m_cachedTransform.localPosition != m_localPosition)
				{
					m_cachedTransform.localPosition = m_localPosition;
				}
			}

			if (m_LockColor == true)
			{
				if (m_cachedWidget && m_cachedWidget.color != m_color)
				{
					m_cachedWidget.color = m_color;
				}
			}

			if (m_LockVisibility == true)
			{
				bool visible = (m_visible == 1);

				if (m_cachedWidget && m_cachedWidget.enabled != visible)
				{
					m_cachedWidget.enabled = visible;
				}

				// With visibility locked, children follow the layer's visibility through their own
				// active state.
				for (int i = m_cachedTransform.childCount - 1; i >= 0; i--)
				{
					GameObject child = m_cachedTransform.GetChild(i).gameObject;

					if (child.activeSelf != visible)
					{
						child.SetActive(visible);
					}
				}
			}
		}

		//--------------------

		protected virtual void OnEnable()
		{
			UpdateMatrix();
		}

		protected virtual void OnDisable()
		{
			// Puts the layer's bit 1 back as it was when bound, so a disabled constraint no longer
			// hides it.
			SetLayerHide((m_origFlags & 1) == 0);
		}

		protected virtual void Update()
		{
			UpdateMatrix();
		}
	}
}
