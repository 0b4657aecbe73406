/*
 * Lets the user pick a birth year and month from two scrolling lists. Start fills the year list
 * with one label per year from 1900 to the current year and the month list with twelve labels. It
 * then scrolls both lists to the stored birthday, or to a default, and reads birthYear and
 * birthMonth back from each panel's clip offset. The stop-moving handlers repeat that read after
 * every scroll, and dlgTerm destroys every cell Start created.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class CmnWindowCheckAgeDram : MonoBehaviour
{
	/// <summary>
	/// Height of one year or month row in panel units; cell positions and clip offsets are
	/// multiples of it, so the offset-to-value maths depends on it.
	/// </summary>
	private const float CELL_H = 50;

	// 年月画面
	public bool			isAgeSet;
	public int			birthYear;
	/// <summary>
	/// Zero-based: 0 is the row labelled "1" and 11 the row labelled "12".
	/// </summary>
	public int			birthMonth;

	private TweenScale	m_scale;

	private UIPanel						m_yearPanel;
	private UIScrollView				m_yearScrollView;
	private GameObject					m_yearFrameBase;

	private UIPanel						m_monthPanel;
	private UIScrollView				m_monthScrollView;
	private GameObject					m_monthFrameBase;

	/// <summary>
	/// Holds both the year and the month cells so that dlgTerm can destroy them together.
	/// </summary>
	private List<GameObject>			m_cellList;

	private bool						m_isBtnCancel;


	/// <summary>
	/// 初期化
	/// </summary>
	public void Start()
	{
		this.gameObject.SetActive(true);

		// 表示切替用スケール
		if (m_scale == null)
		{
			m_scale = transform.GetComponent<TweenScale>();
		}


		// The panels and templates are looked up and the stop handlers are wired only once; later
		// Start calls reuse them.
		if (m_yearPanel == null)
		{
			// 年月画面の初期化
			m_yearPanel = transform.FindChild("BirthDayBase/YearPanel").GetComponent<UIPanel>();
			m_yearScrollView = m_yearPanel.transform.GetComponent<UIScrollView>();
			m_yearScrollView.onStoppedMoving = OnStoppedMovingYear;
			m_yearFrameBase = m_yearPanel.transform.FindChild("FrameBase").gameObject;

			m_monthPanel = transform.FindChild("BirthDayBase/MonthPanel").GetComponent<UIPanel>();
			m_monthScrollView = m_monthPanel.transform.GetComponent<UIScrollView>();
			m_monthScrollView.onStoppedMoving = OnStoppedMovingMonth;
			m_monthFrameBase = m_monthPanel.transform.FindChild("FrameBase").gameObject;
		}

		transform.Find("BirthDayBase").localPosition = new Vector3(-13f, -126f, 0);

		// 年月画面（yyyy年mm月）
		this.isAgeSet = false;
		this.birthYear = 1994;
		this.birthMonth = 0;

		if(DataManager.GetUserData().IsEnableBirthday)
		{
			this.birthYear = DataManager.GetUserData().birthday.Year;
			// DateTime months run from 1 to 12, so subtracting 1 gives the zero-based row index.
			this.birthMonth = DataManager.GetUserData().birthday.Month - 1;
		}

		DateTime dt = TimeManager.Now;
		int allyear = dt.Year;	// 現在の年を取得
		m_cellList = new List<GameObject>();
		// Inclusive bound: if the current year were 2024, this makes 125 cells for 1900 to 2024,
		// and the last one sits at y = -124 * 50 = -6200.
		for (int i = 0; i <= (allyear - 1900); i ++)

		{
			GameObject t_cell = Instantiate(m_yearFrameBase);
			t_cell.transform.parent = m_yearPanel.transform;
			t_cell.transform.localScale = Vector3.one;
			t_cell.transform.localPosition = new Vector3(0, 0 - (i * CELL_H), 0);

			t_cell.name = (1900 + i).ToString();
			t_cell.transform.GetComponent<UILabel>().text = t_cell.name;
			t_cell.SetActive(true);
			m_cellList.Add(t_cell);
		}

		// 1～12月分のゲームオブジェクトのインスタンスを生成
		for (int i = 0; i < 12; i ++)
		{
			GameObject cell = Instantiate(m_monthFrameBase) as GameObject;
			cell.transform.parent = m_monthPanel.transform;
			cell.transform.localScale = Vector3.one;
			cell.transform.localPosition = new Vector3(0, 0 - (i * CELL_H), 0);

			cell.name = (i + 1).ToString();
			cell.transform.GetComponent<UILabel>().text = cell.name;
			cell.SetActive(true);
			m_cellList.Add(cell);
		}

		// 年と月の初期位置
		int diffY = this.birthYear - 1900;
		// Moves the panel up and its clip offset down by the same amount, as scrolling does. For
		// 1994, diffY is 94, the panel y becomes 102 + 4700 = 4802 and the clip y becomes -4700.
		m_yearPanel.transform.localPosition = new Vector3(-72f, 102f + (diffY * CELL_H), 0);
		m_yearPanel.clipOffset = new Vector2(0f, -(diffY * CELL_H));

		m_monthPanel.transform.localPosition = new Vector3(126f, 102f + (this.birthMonth * CELL_H), 0);
		m_monthPanel.clipOffset = new Vector2(0f, -(this.birthMonth * CELL_H));
		// Reading the values back from the offsets keeps the fields equal to what the lists
		// actually show.
		this.OnStoppedMovingMonth();
		this.OnStoppedMovingYear();
	}

	// スクロールビューにイベントを登録
	public void OnStoppedMovingYear()
	{
		// スクロールしたY座標を年数に変換
		float clip_y = Mathf.Round(m_yearPanel.clipOffset.y);
		// Rounding removes float drift before dividing, and the cast truncates toward the lower
		// row. For example, -4700 / 50 = -94, whose absolute value 94 gives 1994, while -4720
		// still gives 94.
		int year = (int)Mathf.Abs(clip_y / CELL_H);
		this.birthYear = 1900 + year;
	}

	// スクロールビューにイベントを登録
	public void OnStoppedMovingMonth()
	{
		// スクロールしたY座標を月数に変換
		float clip_y = Mathf.Round(m_monthPanel.clipOffset.y);
		int month = (int)Mathf.Abs(clip_y / CELL_H);
		this.birthMonth = month;
	}

	/// <summary>
	/// Clearing the list after destroying the cells keeps a second call from touching destroyed
	/// objects.
	/// </summary>
	private void dlgTerm()
	{
		foreach (GameObject cell in m_cellList)
		{
			Destroy(cell);
		}
		m_cellList.Clear();
	}

	public void OnFinishedScale()
	{
	}

}
