using System.Collections.Generic;
using UnityEngine;

namespace AEAuth3
{
	/// <summary>
	/// Plays a composition at a time: walks its layers (nested compositions too), keeps each
	/// layer's transform, and builds the quads of the footage layers whose blending mode is the
	/// renderer's. A layer without a blending mode of its own takes that of the layer that nests
	/// its composition.
	/// </summary>
	public class PlayEngine
	{
		protected List<VertexData> m_vertices = new List<VertexData>();
		protected Dictionary<Layer, LayerTransform> m_transforms = new Dictionary<Layer, LayerTransform>();

		// 頂点情報を取得する
		public List<VertexData> Vertices { get { return m_vertices; } }

		// 再生状態を更新する
		public void PlayUpdate(IRenderer renderer, CompItem comp, Matrix4x4 matrix, Color color, float time, byte blendingMode)
		{
			m_vertices.Clear();
			m_transforms.Clear();

			if (comp == null) { return; }

			// The top composition holds its first or last frame outside its length.
			PlayComp(renderer, comp, matrix, color, 1.0f, time, true, BlendingMode.Normal, blendingMode);
		}

		// レイヤー変形情報を取得する
		public LayerTransform GetLayerTransform(Layer layer)
		{
			LayerTransform res = null;

			if (layer != null) { m_transforms.TryGetValue(layer, out res); }

			return res;
		}

		//--------------------

		// コンポジションを再生する
		protected void PlayComp(IRenderer renderer, CompItem comp, Matrix4x4 matrix, Color color, float opacity, float time, bool clamp, byte mode, byte drawMode)
		{
			// Time snaps to the composition's frames. Example: 0.05 s at 30 fps is frame 1.
			float rate = (comp.frameRate > 0) ? comp.frameRate : 1;
			float lastFrame = Mathf.Max(0, Mathf.Ceil(comp.duration * rate - 0.0001f) - 1);
			float frame = Mathf.Floor(time * rate + 0.0001f);

			if (clamp) { frame = Mathf.Clamp(frame, 0, lastFrame); }
			else if (frame < 0 || frame > lastFrame) { return; }

			float t = frame / rate;
			List<Layer> layers = comp.layers;

			if (layers == null) { return; }

			// The first layer is on top, so drawing runs from the last.
			for (int i = layers.Count - 1; i >= 0; i--)
			{
				Layer layer = layers[i];

				LayerTransform trans = new LayerTransform();
				trans.active = (layer.inPoint <= t && t < layer.outPoint);
				trans.opacity = opacity * layer.opacity.Evaluate(t);
				trans.matrix = matrix * GetLayerMatrix(layers, i, t);
				m_transforms[layer] = trans;

				if (trans.active == false || layer.type != LayerType.AV) { continue; }
				if ((layer.layerFlags & LayerFlag.VideoActive) == 0) { continue; }
				if ((layer.layerFlags & (LayerFlag.NullLayer | LayerFlag.GuideLayer | LayerFlag.AdjustmentLayer)) != 0) { continue; }

				float sourceTime = (layer.timeRemap.keys.Count > 0) ? layer.timeRemap.Evaluate(t) : t - layer.startTime;
				byte layerMode = (layer.blendingMode != BlendingMode.Normal) ? layer.blendingMode : mode;

				if (layer.sourceType == ItemType.Comp)
				{
					CompItem source = renderer.GetComposition(layer.sourceIndex);

					if (source != null)
					{
						PlayComp(renderer, source, trans.matrix, color, trans.opacity, sourceTime, false, layerMode, drawMode);
					}
				}
				else if (layer.sourceType == ItemType.Footage && layerMode == drawMode)
				{
					FootageItem footage = renderer.GetFootage(layer.sourceIndex);

					if (footage != null)
					{
						AddFootage(footage, sourceTime, trans.matrix, color, trans.opacity);
					}
				}
			}
		}

		// レイヤーの行列を求める (親レイヤーを含む)
		protected static Matrix4x4 GetLayerMatrix(List<Layer> layers, int index, float t)
		{
			Matrix4x4 matrix = GetLocalMatrix(layers[index], t);
			int parent = layers[index].parent;

			for (int i = 0; i < layers.Count && 0 <= parent && parent < layers.Count; i++)
			{
				matrix = GetLocalMatrix(layers[parent], t) * matrix;
				parent = layers[parent].parent;
			}

			return matrix;
		}

		// レイヤー単体の行列を求める: 位置 * 回転 (X, Y, Z の順) * スケール * アンカー
		protected static Matrix4x4 GetLocalMatrix(Layer layer, float t)
		{
			Vector3 anchor = new Vector3(layer.anchorX.Evaluate(t), layer.anchorY.Evaluate(t), layer.anchorZ.Evaluate(t));
			Vector3 position = new Vector3(layer.positionX.Evaluate(t), layer.positionY.Evaluate(t), layer.positionZ.Evaluate(t));
			Vector3 scale = new Vector3(layer.scaleX.Evaluate(t), layer.scaleY.Evaluate(t), layer.scaleZ.Evaluate(t));
			Quaternion rotation = Quaternion.AngleAxis(layer.rotationX.Evaluate(t), Vector3.right)
				* Quaternion.AngleAxis(layer.rotationY.Evaluate(t), Vector3.up)
				* Quaternion.AngleAxis(layer.rotationZ.Evaluate(t), Vector3.forward);

			return Matrix4x4.TRS(position, rotation, scale) * Matrix4x4.TRS(-anchor, Quaternion.identity, Vector3.one);
		}

		// フッテージの矩形を追加する
		protected void AddFootage(FootageItem footage, float time, Matrix4x4 matrix, Color color, float opacity)
		{
			if (footage.files == null || footage.files.Count == 0) { return; }

			// A sequence shows one file per frame of its own rate, holding the first and last.
			int index = 0;

			if (footage.files.Count > 1 && (footage.itemFlags & ItemFlag.Still) == 0)
			{
				index = Mathf.Clamp((int)Mathf.Floor(time * footage.frameRate + 0.0001f), 0, footage.files.Count - 1);
			}

			FileSource file = footage.files[index];

			VertexData data = new VertexData();
			data.texture = file.id;
			data.color = new Color(color.r, color.g, color.b, color.a * opacity);
			data.point0 = matrix.MultiplyPoint(new Vector3(0, 0, 0));
			data.point1 = matrix.MultiplyPoint(new Vector3(footage.width, 0, 0));
			data.point2 = matrix.MultiplyPoint(new Vector3(footage.width, footage.height, 0));
			data.point3 = matrix.MultiplyPoint(new Vector3(0, footage.height, 0));
			data.uv0 = new Vector2(file.u0, file.v0);
			data.uv1 = new Vector2(file.u1, file.v0);
			data.uv2 = new Vector2(file.u1, file.v1);
			data.uv3 = new Vector2(file.u0, file.v1);

			m_vertices.Add(data);
		}
	}
}
