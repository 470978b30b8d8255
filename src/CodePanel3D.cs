/*
 * Lets the player trace an unlock pattern over a grid of point sprites by dragging one finger
 * across the panel's collider, and checks it against pointsCode once eight points are joined.
 * OnEnable measures the grid spacing and a touch box from the point positions. Update turns each
 * touch phase into line segments, using NearPointId, InTatami and CorrectNewPoint to decide
 * whether the finger has reached a valid neighbour. Segments are clones of the hidden line
 * template kept in lines, and the joined points are kept in wayPointsId. A correct code destroys
 * the point and line hierarchy and sets wayPointsId to null, which from then on marks the panel as
 * solved for Update, OnEnable and SetBackgroundPanel.
 */
using UnityEngine;

public class CodePanel3D : MonoBehaviour {

	public SpriteRenderer line;
	public SpriteRenderer[] points;
	[Tooltip("0 default; 1 base; 2 laboratory")]
	public Texture2D[] backgroundTextures;

	Renderer rendererPanel;

	[Tooltip("lift panel: { 1, 4, 5, 8, 7, 6, 3, 4 }")]
	public int[] pointsCode;

	[Header("Buttons")]
	public GameObject upButton;
	public GameObject downButton;

	[Header("Hierarchy")]
	float distanceBetweenPoints;
	/// <summary>
	/// Bounding box of all point positions, widened by the touch margin; drags outside it leave the
	/// current segment as it is.
	/// </summary>
	float tatamiXMin, tatamiXMax, tatamiYMin, tatamiYMax;

	/// <summary>
	/// Indices of the joined points in order, eight entries for seven segments; null once the code
	/// is solved.
	/// </summary>
	int[] wayPointsId;
	Transform colliderTransform;
	SpriteRenderer[] lines;
	/// <summary>
	/// Index of the segment being dragged; Reset sets it to -1, so Moved touches are ignored until
	/// a Began lands on a point.
	/// </summary>
	int lineId;

	/// <summary>
	/// Full-length scale of one segment, read from the template before any clone exists.
	/// </summary>
	Vector3 lineScale;

	/// <summary>
	/// Radius in panel-local units within which a touch counts as being on a point.
	/// </summary>
	const float LOCAL_DISTANCE_TOUCH_MAX = 0.007f;

	public BreadCrumbsManager crumbs;

	void Awake ()
	{
		rendererPanel = GetComponent<Renderer> ();
		// Hit points are converted into this parent's space so they can be compared with the
		// points' localPosition.
		colliderTransform = points [0].transform.parent;

		lineScale = line.transform.localScale;
		line.enabled = false;

		wayPointsId = new int[8];
		lines = new SpriteRenderer[7] { null, null, null, null, null, null, null };
	}

	void OnEnable ()
	{
		// A solved panel has no points or lines left, and keeps the lift buttons it shows.
		if (wayPointsId == null) {
			return;
		}
		Reset ();

		upButton.SetActive (false);
		downButton.SetActive (false);

		// Example: if points 0 and 1 sit 0.05 apart, the threshold is 0.057, so a straight
		// neighbour at 0.05 passes CorrectNewPoint while a diagonal one at about 0.071 does not.
		distanceBetweenPoints = Vector3.Distance (points [0].transform.localPosition, points [1].transform.localPosition) + LOCAL_DISTANCE_TOUCH_MAX;
		Debug.Log (">>> distanceBetweenPoints " + distanceBetweenPoints.ToString ());

		Vector3 localPosition;
		for (int id = 0; id < points.Length; id++) {
			localPosition = points [id].transform.localPosition;
			if (id == 0) {
				tatamiXMin = localPosition.x;
				tatamiXMax = localPosition.x;
				tatamiYMin = localPosition.y;
				tatamiYMax = localPosition.y;
			} else {
				if (tatamiXMin > localPosition.x) {
					tatamiXMin = localPosition.x;
				}
				if (tatamiXMax < localPosition.x) {
					tatamiXMax = localPosition.x;
				}
				if (tatamiYMin > localPosition.y) {
					tatamiYMin = localPosition.y;
				}
				if (tatamiYMax < localPosition.y) {
					tatamiYMax = localPosition.y;
				}
			}
		}
		// Example: points spanning x from 0 to 0.1 give a box from -0.007 to 0.107.
		tatamiXMin -= LOCAL_DISTANCE_TOUCH_MAX;
		tatamiXMax += LOCAL_DISTANCE_TOUCH_MAX;
		tatamiYMin -= LOCAL_DISTANCE_TOUCH_MAX;
		tatamiYMax += LOCAL_DISTANCE_TOUCH_MAX;
		Debug.Log (">>> tatami x (" + tatamiXMin + "," + tatamiXMax + "); y (" + tatamiYMin + "," + tatamiYMax + ")");
	}
	
	void Update ()
	{
		if (wayPointsId != null) {
			if (Input.touchCount == 1) {
				Touch touch = Input.touches [0];
				RaycastHit hit;
				// Only a single touch landing on the collider named PanelLiftPoints within 0.95
				// units drives the pattern; any other case falls through to Reset and clears a
				// partial drawing.
				if (Physics.Raycast (Camera.main.ScreenPointToRay (touch.position), out hit, 0.95f)) {
					Debug.Log (">>> collider " + hit.collider.name);
					if (hit.collider.name == "PanelLiftPoints") {
						Vector3 hitPoint = colliderTransform.InverseTransformPoint (hit.point);
						int pointId = NearPointId (hitPoint);
						switch (touch.phase) {
						case TouchPhase.Began:
							AudioController.PlayDefaultEffect (0);
							rendererPanel.materials [0].color = Color.white;
							Debug.Log (">>> Hit " + hit.collider.name + " (" + hitPoint.x.ToString () + "," + hitPoint.y.ToString () + "," + hitPoint.z.ToString () + ")");
							// Starting off any point leaves lineId at its reset value of -1, so
							// the whole drag is ignored.
							if (pointId != -1) {
								lineId = 0;
								wayPointsId [0] = pointId;
								points [pointId].enabled = true;
								// Each segment starts as a zero-scale clone of the template at its
								// start point and grows as the finger moves.
								SpriteRenderer currentLine = Instantiate (line, line.transform.parent);
								currentLine.transform.localPosition = points [pointId].transform.localPosition;
								currentLine.transform.localScale = Vector3.zero;
								currentLine.enabled = true;
								lines [0] = currentLine;
							}
							Debug.Log (">>> Began: lineId " + lineId.ToString () + " " + hitPoint.ToString ());
							break;
						case TouchPhase.Moved:
							if (lineId >= 0 && InTatami (hitPoint)) {
								// When the finger reaches a valid neighbour, the segment snaps to
								// full length along the dominant axis and a new one starts from
								// that point.
								if (CorrectNewPoint (pointId)) {
									Vector3 scaleVector = points [pointId].transform.localPosition - points [wayPointsId [lineId]].transform.localPosition;
									if (Mathf.Abs (scaleVector.x) > Mathf.Abs (scaleVector.y)) {
										lines [lineId].transform.localEulerAngles = scaleVector.x > 0 ? Vector3.zero : new Vector3 (0, 0, 180f);
									} else {
										lines [lineId].transform.localEulerAngles = scaleVector.y > 0 ? new Vector3 (0, 0, 90f) : new Vector3 (0, 0, -90f);
									}
									lines [lineId].transform.localScale = lineScale;
									lineId++;
									wayPointsId [lineId] = pointId;
									points [pointId].enabled = true;
									// After the seventh segment lineId is 7 and wayPointsId is
									// full, so the code is checked instead of cloning an eighth
									// segment.
									if (lineId < lines.Length) {
										AudioController.PlayDefaultEffect (0);
										SpriteRenderer currentLine = Instantiate (line, line.transform.parent);
										currentLine.transform.position = points [pointId].transform.position;
										currentLine.transform.localScale = Vector3.zero;
										currentLine.enabled = true;
										lines [lineId] = currentLine;
									} else {
										CheckCode ();
									}
								} else {
									// Otherwise the segment follows the finger: it points along
									// the larger of the x and y offsets, and its x scale is that
									// offset divided by the point spacing. Example: an offset of
									// 0.0285 with a spacing of 0.057 gives half of lineScale.x.
									Vector3 scaleVector = hitPoint - points [wayPointsId [lineId]].transform.localPosition;
									if (Mathf.Abs (scaleVector.x) > Mathf.Abs (scaleVector.y)) {
										lines [lineId].transform.localEulerAngles = scaleVector.x > 0 ? Vector3.zero : new Vector3 (0, 0, 180f);
									} else {
										lines [lineId].transform.localEulerAngles = scaleVector.y > 0 ? new Vector3 (0, 0, 90f) : new Vector3 (0, 0, -90f);
									}
									scaleVector.x = lineScale.x * (Mathf.Max (Mathf.Abs (scaleVector.x), Mathf.Abs (scaleVector.y)) / distanceBetweenPoints);
									scaleVector.y = lineScale.y;
									lines [lineId].transform.localScale = scaleVector;
								}
							}
							break;
						case TouchPhase.Ended:
						case TouchPhase.Canceled:
							// Lifting the finger before eight points are joined discards the
							// attempt.
							AudioController.PlayDefaultEffect (13);
							Debug.Log (">>> End");
							Reset ();
							break;
						}
					} else {
						Reset ();
					}
				} else {
					Reset ();
				}
			} else {
				Reset ();
			}
		}
	}

	/// <summary>
	/// Hides every point, destroys the segment clones and starts empty arrays, so the next attempt
	/// begins with no points joined.
	/// </summary>
	void Reset ()
	{
		Debug.Log (">>> CodePanel3D Reset");
		rendererPanel.materials [0].color = Color.gray;
		foreach (SpriteRenderer p in points) {
			p.enabled = false;
		}
		foreach (SpriteRenderer l in lines) {
			// The cloned lines are removed with their GameObjects, not only their renderers.
			if (l != null) {
				Destroy (l.gameObject);
			}
		}
		lineId = -1;
		lines = new SpriteRenderer[7] { null, null, null, null, null, null, null };
		wayPointsId = new int[8];
	}

	/// <summary>
	/// The comparisons are strict, so a touch exactly on the box edge counts as outside.
	/// </summary>
	bool InTatami (Vector2 localPosition)
	{
		return localPosition.x > tatamiXMin && localPosition.x < tatamiXMax && localPosition.y > tatamiYMin && localPosition.y < tatamiYMax;
	}

	/// <summary>
	/// Accepts only an existing point that is neither the current one nor the one just left, and
	/// that lies closer than the neighbour threshold; other earlier points may be revisited.
	/// </summary>
	bool CorrectNewPoint (int nextPointId)
	{
		if (nextPointId < 0 || nextPointId == wayPointsId [lineId]) {
			return false;
		}
		if (lineId > 0 && nextPointId == wayPointsId [lineId - 1]) {
			return false;
		}
		float distance = Vector3.Distance (points [wayPointsId [lineId]].transform.localPosition, points [nextPointId].transform.localPosition);
		return distanceBetweenPoints > distance;
	}

	/// <summary>
	/// Returns the first point in array order within the touch radius, or -1; z is dropped by the
	/// Vector2 conversion.
	/// </summary>
	int NearPointId (Vector2 localPosition)
	{
		for (int id = 0; id < points.Length; id++) {
			if (LOCAL_DISTANCE_TOUCH_MAX > Vector2.Distance (localPosition, points [id].transform.localPosition)) {
				return id;
			}
		}
		return -1;
	}

	/// <summary>
	/// Compares the first pointsCode.Length joined points with the expected sequence and stops at
	/// the first mismatch. On success it swaps in background 1, removes the drawing hierarchy and
	/// shows the down button; on failure it plays effect 13 and clears the attempt.
	/// </summary>
	void CheckCode ()
	{
		bool codeIsCorrect = true;
		for (int id = 0; id < pointsCode.Length; id++) {
			if (pointsCode [id] != wayPointsId [id]) {
				codeIsCorrect = false;
				Debug.Log (">>> wayPointsId[" + id + "] " + wayPointsId [id].ToString ());
				break;
			}
		}
		Debug.Log (">>> codeIsCorrect " + codeIsCorrect.ToString ());
		if (codeIsCorrect) {
			AudioController.PlayDefaultEffect (1);

			crumbs.SetCrumb (7);
			crumbs.SetCrumb (1);
			crumbs.SetCrumb (6);

			rendererPanel.materials [0].mainTexture = backgroundTextures [1];
			DestroyGameObjects ();
			downButton.SetActive (true);
		} else {
			AudioController.PlayDefaultEffect (13);
			Reset ();
		}
	}

	/// <summary>
	/// Destroying the parents of the template and of the points removes every sprite at once; the
	/// nulls then mark the panel as solved.
	/// </summary>
	void DestroyGameObjects ()
	{
		Debug.Log (">>> CodePanel3D DestroyGameObjects");
		Destroy (line.transform.parent.gameObject);
		lines = null;
		Destroy (points [0].transform.parent.gameObject);
		lineId = -1;
		wayPointsId = null;
	}

	/// <summary>
	/// Acts only once the panel is solved: floorId indexes backgroundTextures and picks the lift
	/// button to show, down for 1, up for 2, none otherwise.
	/// </summary>
	public void SetBackgroundPanel (int floorId)
	{
		if (wayPointsId == null) {
			rendererPanel.materials [0].mainTexture = backgroundTextures [floorId];
			switch (floorId) {
				case 1:
					upButton.SetActive (false);
					downButton.SetActive (true);
					break;
				case 2:
					upButton.SetActive (true);
					downButton.SetActive (false);
					break;
				default:
					upButton.SetActive (false);
					downButton.SetActive (false);
					break;
			}
		}
	}
}
