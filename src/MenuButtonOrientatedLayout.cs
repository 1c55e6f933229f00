/*
 * Switches a menu between a vertical and a horizontal layout group to match the parent canvas's
 * shape. Dimension changes record the orientation and raise a dirty flag. Update, also run once
 * from Start, then moves every child into the matching group and swaps the background sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MenuButtonOrientatedLayout : UIBehaviour
{
	#region private members

	[SerializeField]
	VerticalLayoutGroup vertical;
	[SerializeField]
	HorizontalLayoutGroup horizontal;
	[SerializeField]
	Image bgImage;
	[SerializeField]
	Sprite verticalBg;
	[SerializeField]
	Sprite horizontalBg;

	bool isHorizontal;
	bool hasChanged = true;

	#endregion

	#region MonoBehaviour messages

	protected override void OnRectTransformDimensionsChange()
	{
		base.OnRectTransformDimensionsChange();

		var canvas = GetComponentInParent<Canvas>();
		if (canvas == null) { return; }

		var rectTransform = canvas.GetComponent<RectTransform>();

		// A square canvas counts as vertical.
		var nowIsHorizontal = rectTransform.rect.size.x > rectTransform.rect.size.y;
		if (isHorizontal != nowIsHorizontal)
		{
			isHorizontal = nowIsHorizontal;
			hasChanged = true;
		}
	}

	protected override void Start()
	{
		base.Start();
		Update();
	}

	void Update()
	{
		if (hasChanged)
		{
			if (isHorizontal)
			{
				// SetParent removes child 0 from this group, so the count falls and the loop ends
				// once all children have moved.
				while (vertical.transform.childCount > 0)
				{
					vertical.transform.GetChild(0).SetParent(horizontal.transform);
				}

				bgImage.sprite = horizontalBg;
			}
			else
			{
				while (horizontal.transform.childCount > 0)
				{
					horizontal.transform.GetChild(0).SetParent(vertical.transform);
				}

				bgImage.sprite = verticalBg;
			}

			hasChanged = false;
    	}
	}

	#endregion
}
