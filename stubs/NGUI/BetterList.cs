// Stand-in for NGUI's BetterList<T>: the growable vertex/uv/colour buffers handed to UIWidget.OnFill.
public class BetterList<T>
{
	public int size = 0;
	T[] mBuffer = new T[8];

	public void Add(T item)
	{
		if (size == mBuffer.Length) System.Array.Resize(ref mBuffer, size * 2);
		mBuffer[size++] = item;
	}
}
