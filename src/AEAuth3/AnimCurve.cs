using System;
using System.Collections.Generic;

namespace AEAuth3
{
	/// <summary>
	/// One animated value of a layer: keys sorted by time, linear between keys, or held until the
	/// next key when the key is a hold key. Before the first key and after the last the end value
	/// holds.
	/// </summary>
	[Serializable]
	public class AnimCurve
	{
		[Serializable]
		public struct Key
		{
			public float time;		// 秒
			public float value;
			public bool hold;		// 次のキーまで値を保持する
		}

		public List<Key> keys = new List<Key>();

		public AnimCurve()
		{
		}

		// 一定値のカーブを作る
		public AnimCurve(float value)
		{
			Key key = new Key();
			key.value = value;
			keys.Add(key);
		}

		// 値を求める
		public float Evaluate(float time)
		{
			int count = keys.Count;

			if (count == 0) { return 0; }

			Key k0 = keys[0];

			if (count == 1 || time <= k0.time) { return k0.value; }

			for (int i = 1; i < count; i++)
			{
				Key k1 = keys[i];

				if (time < k1.time)
				{
					if (k0.hold || k1.time <= k0.time) { return k0.value; }

					return k0.value + (k1.value - k0.value) * (time - k0.time) / (k1.time - k0.time);
				}

				k0 = k1;
			}

			return k0.value;
		}
	}
}
