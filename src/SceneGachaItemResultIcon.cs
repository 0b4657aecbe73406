/*
 * Stores the item id and slot index of one result icon, so the click handler can fill in item
 * details and find the slot to anchor them under.
 */
using UnityEngine;

public class SceneGachaItemResultIcon : ProjectBehaviour
{
	[SerializeField]
	private int itemId;

	[SerializeField]
	private int orderNum;

	public int ItemID
	{
		get
		{
			return this.itemId;
		}
		set
		{
			this.itemId = value;
		}
	}

	public int OrderNum
	{
		get
		{
			return this.orderNum;
		}
		set
		{
			this.orderNum = value;
		}
	}

	public override void Initialize()
	{
	}

	private void Start()
	{
	}

	private void Update()
	{
	}
}
