/*
 * Runs a horizontally swipeable row of intro cards. Start lays the cards out one step apart, and
 * each Update turns mouse or touch drags into a shared screenPosition offset from which every card
 * is placed. A drag past the threshold calls OnSwipeComplete, which moves pageCount and sets
 * lerpPage, the target offset that Update then eases toward for a third of a second. pageCount and
 * side together pick the highlighted card and the selected circle. Nothing runs until Start sets
 * startWelcomeScreen.
 */
using UnityEngine;
using UnityEngine.UI;

public class Carousel : MonoBehaviour
{

	public RectTransform window;
	/// <summary>
	/// The meaning of this counter depends on side: while side is "right" the current card index is
	/// pageCount - 1, and while it is "left" the index is pageCount itself. Starting at 1 with side
	/// "right" makes card 0 current.
	/// </summary>
	int pageCount = 1;
	string side = string.Empty;
	public bool startWelcomeScreen;

	public RectTransform[] introImages;

	public Image[] circles;
	public Sprite selected;
	public Sprite unselected;

	/// <summary>
	/// Width of cartoonWindow's rect; one card step is wide + SPACE_BETWEEN_CARDS.
	/// </summary>
	float wide;

	//Touch vars
	float mousePositionStartX;
	float mousePositionEndX;
	float dragAmount;

	float screenPosition;
	/// <summary>
	/// Base offset for both easing and dragging. It follows screenPosition while easing, so a new
	/// drag starts from where the cards are.
	/// </summary>
	float lastScreenPosition;

	/// <summary>
	/// Seconds since the last reset. Easing runs only while this is below 0.333, so setting it to 0
	/// restarts a snap toward lerpPage.
	/// </summary>
	float lerpTimer;
	float lerpPage;

	//Const vars
	const int SWIPE_THRESHOLD = 30;
	const int SPACE_BETWEEN_CARDS = 285;

	bool canSwipe;

	public GameObject cartoonWindow;

	void Start()
	{
		wide = cartoonWindow.GetComponent<RectTransform>().rect.width;

		for (int i = 1; i < introImages.Length; i++)
		{
			// Card 0 keeps its authored position and card i sits i steps to the right; with wide
			// 500, card 2 is at (500 + 285) * 2 = 1570.
			introImages[i].anchoredPosition = new Vector2((wide + SPACE_BETWEEN_CARDS) * i, 0);
		}

		side = "right";
		startWelcomeScreen = true;
	}



	void Update()
	{
		if (startWelcomeScreen == false)
		{
			return;
		}

		lerpTimer += Time.deltaTime;
		if (lerpTimer < 0.333)
		{
			// The factor lerpTimer * 3 reaches 1 at 0.333 s. Because the start point is
			// overwritten every frame, the motion eases out rather than moving linearly. The
			// target is negated because moving to a later page shifts every card left.
			screenPosition = Mathf.Lerp(lastScreenPosition, lerpPage * -1, lerpTimer * 3);
			lastScreenPosition = screenPosition;
		}


		if (Input.GetMouseButtonDown(0))
		{

			// Only presses between 20% and 80% of the screen height start a swipe.
			if (Input.mousePosition.y > Screen.height * 0.2f)
			{
				if (Input.mousePosition.y < Screen.height * 0.8f)
				{
					canSwipe = true;
					mousePositionStartX = Input.mousePosition.x;
				}
			}
		}

		if (Input.GetMouseButton(0) && canSwipe)
		{
			mousePositionEndX = Input.mousePosition.x;
			dragAmount = mousePositionEndX - mousePositionStartX;
			screenPosition = lastScreenPosition + dragAmount;
		}

		if (Mathf.Abs(dragAmount) > SWIPE_THRESHOLD && canSwipe)
		{
			// Clearing canSwipe makes each press fire at most one swipe, and the cards stop
			// following the finger until the next press inside the band.
			canSwipe = false;
			lastScreenPosition = screenPosition;

			if (pageCount < introImages.Length)
			{
				OnSwipeComplete();
			}
			else if (pageCount == introImages.Length && dragAmount < 0)
			{
				// On the last card a left swipe has no next page, so the offset just eases back to
				// the current lerpPage.
				lerpTimer = 0;
			}
			else if (pageCount == introImages.Length && dragAmount > 0)
			{
				OnSwipeComplete();
			}
		}

		if (Input.GetMouseButtonUp(0) && Mathf.Abs(dragAmount) < SWIPE_THRESHOLD)
		{
			// A release short of the threshold snaps the cards back to lerpPage.
			lerpTimer = 0;
		}


		for (int i = 0; i < introImages.Length; i++)
		{
			introImages[i].anchoredPosition = new Vector2(screenPosition + (wide + SPACE_BETWEEN_CARDS) * i, 0);

			// The current card eases toward scale 1.2 at rate 5 per second with full alpha, while
			// the others ease back to scale 1 at half alpha.
			if (side == "right")
			{
				if (i == pageCount - 1)
				{
					introImages[i].localScale = Vector3.Lerp(introImages[i].localScale, new Vector3(1.2f, 1.2f, 1.2f), Time.deltaTime * 5);
					var tempColor = introImages[i].GetComponent<Image>().color;
					introImages[i].GetComponent<Image>().color = new Color(tempColor.r, tempColor.g, tempColor.b, 1.0f);
				}
				else
				{
					introImages[i].localScale = Vector3.Lerp(introImages[i].localScale, new Vector3(1f, 1f, 1f), Time.deltaTime * 5);
					var tempColor = introImages[i].GetComponent<Image>().color;
					introImages[i].GetComponent<Image>().color = new Color(tempColor.r, tempColor.g, tempColor.b, 0.5f);
				}
			}
			else
			{
				if (i == pageCount)
				{
					introImages[i].localScale = Vector3.Lerp(introImages[i].localScale, new Vector3(1.2f, 1.2f, 1.2f), Time.deltaTime * 5);
					var tempColor = introImages[i].GetComponent<Image>().color;
					introImages[i].GetComponent<Image>().color = new Color(tempColor.r, tempColor.g, tempColor.b, 1.0f);
				}
				else
				{
					introImages[i].localScale = Vector3.Lerp(introImages[i].localScale, new Vector3(1f, 1f, 1f), Time.deltaTime * 5);
					var tempColor = introImages[i].GetComponent<Image>().color;
					introImages[i].GetComponent<Image>().color = new Color(tempColor.r, tempColor.g, tempColor.b, 0.5f);
				}
			}
		}
	}

	void OnSwipeComplete()
	{
		lastScreenPosition = screenPosition;
		if (dragAmount > 0)
		{
			if (Mathf.Abs(dragAmount) > SWIPE_THRESHOLD)
			{
				if (pageCount == 0)
				{
					lerpTimer = 0;
					lerpPage = 0;
				}
				else
				{
					// Going back from "right" first converts pageCount from index+1 to index form,
					// and the decrement below then moves one card back. From pageCount 2, it goes
					// to 1 and then 0, so lerpPage is 0 and card 0 is highlighted.
					if (side == "right")
					{
						pageCount--;
					}
					side = "left";

					pageCount--;
					lerpTimer = 0;

					if (pageCount < 0)
					{
						// Clamps so that going back never passes the first card.
						pageCount = 0;
					}

					lerpPage = (wide + SPACE_BETWEEN_CARDS) * pageCount;
				}

				for (int i = 0; i < circles.Length; i++)
				{
					if (i == pageCount)
					{
						circles[i].sprite = selected;
					}
					else
					{
						circles[i].sprite = unselected;
					}
				}

			}
			else
			{
				lerpTimer = 0;
			}
		}
		else if (dragAmount < 0)
		{

			if (Mathf.Abs(dragAmount) > SWIPE_THRESHOLD)
			{
				if (pageCount == introImages.Length)
				{
					lerpTimer = 0;
					lerpPage = (wide + SPACE_BETWEEN_CARDS) * introImages.Length - 1;

				}
				else
				{

					// Going forward from "left" first converts pageCount to index+1 form. lerpPage
					// then targets the card at that index, and the increment keeps the index+1
					// form. From pageCount 1 on the right, lerpPage becomes one step, pageCount
					// becomes 2 and circle 1 is selected.
					if (side == "left")
					{
						pageCount++;
					}
					side = "right";

					lerpTimer = 0;

					lerpPage = (wide + SPACE_BETWEEN_CARDS) * pageCount;
					pageCount++;

				}

				for (int i = 0; i < circles.Length; i++)
				{
					if (i == pageCount - 1)
					{
						circles[i].sprite = selected;
					}
					else
					{
						circles[i].sprite = unselected;
					}
				}

			}
			else
			{
				lerpTimer = 0;
			}
		}
	}
}
