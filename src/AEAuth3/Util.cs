/*
 * Finds compositions, footages and layers by exact name. Each search returns the first match in
 * list order and skips null lists and entries. The layer edits change a found layer in place,
 * either its source or its VideoActive flag. MatrixDecompose splits a matrix into position,
 * per-axis scale and a rotation quaternion, and ignores shear.
 */
using System.Collections.Generic;
using UnityEngine;

namespace AEAuth3
{
	/// <summary>
	/// Look-ups by name in a clip's lists, layer edits, and matrix decomposition.
	/// </summary>
	public static class Util
	{
		// コンポジションを名前で取得する
		public static CompItem GetComposition(List<CompItem> compositions, string compName)
		{
			if (compositions != null)
			{
				foreach (CompItem comp in compositions)
				{
					if (comp != null && comp.name == compName) { return comp; }
				}
			}

			return null;
		}

		// フッテージを名前で取得する
		public static FootageItem GetFootage(List<FootageItem> footages, string footageName)
		{
			if (footages != null)
			{
				foreach (FootageItem footage in footages)
				{
					if (footage != null && footage.name == footageName) { return footage; }
				}
			}

			return null;
		}

		// レイヤーを名前で取得する (最初に見つかったもの)
		public static Layer GetLayer(List<CompItem> compositions, string layerName)
		{
			if (compositions != null)
			{
				// Compositions are searched in list order, so when several compositions hold a
				// layer of that name, the first one wins.
				foreach (CompItem comp in compositions)
				{
					if (comp == null || comp.layers == null) { continue; }

					foreach (Layer layer in comp.layers)
					{
						if (layer != null && layer.name == layerName) { return layer; }
					}
				}
			}

			return null;
		}

		// レイヤーのソースをフッテージに差し替える
		public static bool SetLayerFootage(List<CompItem> compositions, string layerName, List<FootageItem> footages, string footageName)
		{
			Layer layer = GetLayer(compositions, layerName);
			FootageItem footage = GetFootage(footages, footageName);

			if (layer == null || footage == null) { return false; }

			layer.sourceType = ItemType.Footage;
			// The index is the footage's position in the list passed here, so the layer's new
			// source depends on that list's order.
			layer.sourceIndex = footages.IndexOf(footage);

			return true;
		}

		// レイヤーの可視状態を設定する
		public static bool SetLayerVisible(List<CompItem> compositions, string layerName, bool visible)
		{
			Layer layer = GetLayer(compositions, layerName);

			if (layer == null) { return false; }

			// Only the VideoActive bit changes; PlayEngine skips drawing a layer without it, but
			// the layer's transform is still worked out.
			if (visible) { layer.layerFlags |= LayerFlag.VideoActive; }
			else { layer.layerFlags &= ~LayerFlag.VideoActive; }

			return true;
		}

		// 行列をスケール・回転・位置に分解する (せん断は無視する)
		public static void MatrixDecompose(ref Matrix4x4 matrix, out Vector3 scale, out Quaternion rotation, out Vector3 position)
		{
			// Column 3 of the matrix holds the translation.
			position = new Vector3(matrix.m03, matrix.m13, matrix.m23);

			Vector3 x = new Vector3(matrix.m00, matrix.m10, matrix.m20);
			Vector3 y = new Vector3(matrix.m01, matrix.m11, matrix.m21);
			Vector3 z = new Vector3(matrix.m02, matrix.m12, matrix.m22);

			// Each column's length is that axis's scale; an axis of zero length is left as it is
			// below, so nothing is divided by zero.
			scale = new Vector3(x.magnitude, y.magnitude, z.magnitude);

			// A mirrored matrix is taken as a negative X scale.
			if (Vector3.Dot(Vector3.Cross(x, y), z) < 0) { scale.x = -scale.x; }

			if (scale.x != 0) { x /= scale.x; }
			if (scale.y != 0) { y /= scale.y; }
			if (scale.z != 0) { z /= scale.z; }

			// Rotation matrix (columns x, y, z) to quaternion.
			float trace = x.x + y.y + z.z;
			float qx, qy, qz, qw;

			// Each branch takes the largest pivot, which keeps s away from zero. Example: the
			// identity has trace 3, so s = sqrt(4) * 2 = 4, qw = 1 and qx = qy = qz = 0.
			if (trace > 0)
			{
				float s = Mathf.Sqrt(trace + 1.0f) * 2;
				qw = 0.25f * s;
				qx = (y.z - z.y) / s;
				qy = (z.x - x.z) / s;
				qz = (x.y - y.x) / s;
			}
			else if (x.x > y.y && x.x > z.z)
			{
				// Here x.x is the largest diagonal term, so qx is found from it first and the
				// other three are divided by its s.
				float s = Mathf.Sqrt(1.0f + x.x - y.y - z.z) * 2;
				qw = (y.z - z.y) / s;
				qx = 0.25f * s;
				qy = (y.x + x.y) / s;
				qz = (z.x + x.z) / s;
			}
			else if (y.y > z.z)
			{
				float s = Mathf.Sqrt(1.0f + y.y - x.x - z.z) * 2;
				qw = (z.x - x.z) / s;
				qx = (y.x + x.y) / s;
				qy = 0.25f * s;
				qz = (z.y + y.z) / s;
			}
			else
			{
				float s = Mathf.Sqrt(1.0f + z.z - x.x - y.y) * 2;
				qw = (x.y - y.x) / s;
				qx = (z.x + x.z) / s;
				qy = (z.y + y.z) / s;
				qz = 0.25f * s;
			}

			rotation = new Quaternion(qx, qy, qz, qw);
		}
	}
}
