/*
 * Abstract base for behaviours that hold a list of item models and create empty ones.
 */
using System.Collections.Generic;

/// <summary>
/// ItemTableModel<Model> の説明。
/// 所持しているアイテムの描画情報
/// </summary>
public abstract class ItemTableModel<Model> : ProjectBehaviour where Model : ItemModel {

	public abstract List<Model> GetList( );		//		モデルリスト返すだけ～
	public abstract void SetList( List<Model> list );
	public abstract Model CreateEmpty( );
	

};
