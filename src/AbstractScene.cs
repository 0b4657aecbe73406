/*
 * Base for scenes: subclasses must supply Initialize and Update, and the other members are
 * overridable defaults where NextScene returns null, IsLive returns true, GetExportData returns a
 * new empty dictionary, and Dest, LateUpdate and EndConnect do nothing. Fields hold an end flag, a
 * network-disable flag, the parameter handed in through SetSceneParam and the one to pass on
 * through GetNextSceneParam.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// シーンの抽象
/// </summary>
public abstract class AbstractScene
{
    //----------------------------------------------
	//! シーンの挙動完了フラグ
    protected bool mIsEnd = false;
    //! 通信の無効化フラグ
    protected bool mDisableNetwork = false;

	/// <summary>
	/// Stays null unless a subclass assigns it, and GetNextSceneParam returns it as is.
	/// </summary>
	protected SceneParam mNextSceneParam;
	protected SceneParam mSceneParam;

	public bool IsEnd()
    {
        return mIsEnd;
    }
    public void IsEnd(bool isEnd)
    {
        mIsEnd = isEnd;
    }
    public bool DisableNetwork
    {
        get { return mDisableNetwork; }
        set { mDisableNetwork = value; }
    }

    //----------------------------------------------
    /// <summary>
    /// Initialize this instance.
    /// </summary>
    public abstract void Initialize();
    /// <summary>
    /// Update this instance.
    /// </summary>
    public abstract void Update();

    /// <summary>
    /// Releases all resource used by the <see cref="AbstractScene"/> object.
    /// </summary>
    public virtual void Dest()
    {
    }

	public virtual Type NextScene()
	{
		return null;
	}

	public virtual SceneParam GetNextSceneParam()
	{
		return mNextSceneParam;
	}

	public void SetSceneParam(SceneParam param)
	{
		mSceneParam = param;
	}

	public virtual bool IsLive()
	{
		return true;
	}

    //!  シーンの描画の後の処理、画面関係の後処理をここに記述する
    public virtual void LateUpdate()
    {
    }

	//	受け渡しデータを同梱してオブジェクトを拾う
	public virtual Dictionary<string, object> GetExportData()
	{
		return new Dictionary<string, object>();
	}

	//	受け取ったデータを使用して終了処理を行う
	public virtual void EndConnect(Dictionary<string, object> dic)
	{
	}
}
