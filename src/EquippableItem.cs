/*
 * Makes a sprite piece that the player can drag and that knows where it belongs. At Awake it
 * records its scene position as the correct spot, then reports or snaps when it is dragged back
 * near there. Drag handlers turn the mouse position into world space through the zoom camera and
 * keep the grab offset. Star particles shaped from the sprite's own mesh shine while dragging, and
 * an outline copy drawn behind marks unplaced pieces. Game.currentGame settings choose whether
 * stars exist, whether dragging is allowed and whether snapping happens mid-drag; each item adds
 * to the game's correct count at most once.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

public class EquippableItem : CheckedMonoBehaviour,IBeginDragHandler, IDragHandler, IEndDragHandler {
	public Slot[] neededSlots;
	[CanBeNull]
	public Sprite iconSprite;
	[CanBeZero]
	public float xSlider;
	[CanBeZero]
	public float ySlider;
	[CanBeZero]
	public float zSlider;

	[HideInInspector]
	public Vector3 correctPosition;

	public Color iconColor = Color.white;

	#region Shining

	private GameObject starParticle;
	private GameObject goOutline;
	[HideInInspector]
	public Vector3 target;
	private bool isCorrectPosition;
	private bool isShaking;
	private bool isShined;
	private Vector3 defaultPos;

	public void CreateShining()
	{
		if (Game.currentGame.IsCreateStarOnAwake())
		{
			Shining(this.gameObject);
		}
	}

	public void CreateOutLine()
	{
		// An outline is made only in the "Puzzle" game, or in "Classic" while in Playing mode, and
		// never for objects whose name starts with "bg_".
		bool isGenerateOutline = (Game.currentGame.GetGameName() == "Puzzle"
						 || (Game.currentGame.GetGameName() == "Classic" && Game.currentGame.GetGameMode() == GameMode.Playing))
		             && !gameObject.name.StartsWith("bg_");
		if (isGenerateOutline)
		{

			var matOutline = Resources.Load<Material>("Mat/ContourOutline");
			// The clone carries this object's components. Removing its collider keeps pointer
			// raycasts from hitting the copy instead of the real piece.
			goOutline = Instantiate(gameObject);
			Destroy(goOutline.GetComponent<PolygonCollider2D>());
			goOutline.transform.parent = gameObject.transform;
			goOutline.transform.position = gameObject.transform.position;
			// One sorting step lower puts the outline behind the piece it surrounds.
			goOutline.GetComponent<SpriteRenderer>().sortingOrder = gameObject.GetComponent<SpriteRenderer>().sortingOrder - 1;
			// This reads the quaternion's y component, which is nonzero when the piece is turned
			// about Y, as a mirrored sprite is; the outline is then turned to match.
			if (transform.rotation.y != 0)
			{
				goOutline.transform.rotation = Quaternion.Euler(new Vector3(0, -180, 0));
			}
			goOutline.GetComponent<SpriteRenderer>().material = matOutline;
		}
	}

	public void DestroyOutline()
	{
		if (goOutline != null)
		{
			Destroy(goOutline);
		}
	}

	/// <summary>
	/// Keeps one star instance in starParticle, hidden until OnDrag shows it, and destroyed with
	/// the item in OnDestroy.
	/// </summary>
	public void Shining(GameObject equipItem)
	{
		var spriteRenderer = equipItem.GetComponent<SpriteRenderer>();

		starParticle = Instantiate(Game.currentGame.starParticlePrefab, equipItem.transform.position, equipItem.transform.rotation);
		var particleShining = starParticle.GetComponent<ParticleSystem>();
		var mainShining = particleShining.main;
		var shapeShining = particleShining.shape;
		shapeShining.mesh = SpriteToMesh(spriteRenderer.sprite);
		mainShining.loop = true;
		// The count scales with sprite width: a width of 3.7 clamps to 3.7, truncates to 3 and
		// gives 12 particles; 0.4 gives 4; 9 gives 20.
		mainShining.maxParticles = (int)Mathf.Clamp(spriteRenderer.bounds.size.x, 1, 5) * 4;
		starParticle.SetActive(false);
	}

	/// <summary>
	/// Sprite vertices are Vector2 and its triangles are ushort, so both are widened to the types a
	/// Mesh takes.
	/// </summary>
	private Mesh SpriteToMesh(Sprite sprite)
	{
		return new Mesh
		{
			vertices = System.Array.ConvertAll(sprite.vertices, i => (Vector3)i),
			uv = sprite.uv,
			triangles = System.Array.ConvertAll(sprite.triangles, i => (int)i)
		};
	}


	/// <summary>
	/// Plays a one-shot burst. Both the star and the mesh made for it are destroyed after duration,
	/// so repeated calls leave nothing behind.
	/// </summary>
	public void Shining(GameObject equipItem, float duration, Vector3 localScale)
	{
		var star = Instantiate(Game.currentGame.starParticlePrefab, equipItem.transform.position, equipItem.transform.rotation);
		star.transform.localScale = localScale;
		var particleShining = star.GetComponent<ParticleSystem>();
		var mainShining = particleShining.main;
		var shapeShining = particleShining.shape;
		var spriteRenderer = equipItem.GetComponent<SpriteRenderer>();
		shapeShining.mesh = SpriteToMesh(spriteRenderer.sprite);
		mainShining.loop = true;
		mainShining.maxParticles = (int)Mathf.Clamp(spriteRenderer.bounds.size.x, 1, 5) * 4;
		star.SetActive(true);
		Destroy(star, duration);
		Destroy(shapeShining.mesh, duration);
	}
	#endregion
	#region EquipToTarget

	void Awake()
	{
		// Only x and y are kept, so z is 0. AreNear ignores z anyway.
		correctPosition = new Vector3(this.transform.position.x, this.transform.position.y);
		CreateShining();
	}

	void OnDestroy()
	{
		if (starParticle)
		{
			Destroy(starParticle);
		}
	}

	public void resetTarget()
	{
		StartCoroutine(StartAnim(target, correctPosition));
	}

	public void startTarget()
	{
		StartCoroutine(StartAnim(correctPosition, target));
	}

	public void startTarget(Vector3 to)
	{
		StartCoroutine(StartAnim(to, target));
	}

	/// <summary>
	/// Each frame it lerps from the target argument toward previousPosition, which shadows the
	/// field. i takes 8 values, 0 to 1.05; Lerp clamps t to 1, so the last frame lands exactly on
	/// previousPosition. resetTarget therefore moves correctPosition to target, and startTarget the
	/// reverse.
	/// </summary>
	public IEnumerator StartAnim(Vector3 previousPosition, Vector3 target)
	{
		if (GetComponent<Animator>() != null)
		{
			GetComponent<Animator>().enabled = true;
		}

		for (float i = 0; i < 1.1f; i += 0.15f)
		{
			transform.position = Vector3.Lerp(target, previousPosition, i);
			yield return null;
		}
	}

	public bool V3Equal(Vector3 a, Vector3 b)
	{
		// The squared distance must be under 0.0001, meaning the points are within 0.01 units.
		return Vector3.SqrMagnitude(a - b) < 0.0001;
	}

	#endregion

	void Start()
	{

	}

	public void MoveToCorrectPosition()
	{
		transform.position = correctPosition;
	}

	#region Dragging
	GameObject DraggedInstance = null;
	Vector3 startPosition;
	Vector3 offsetToMouse;
	private float distanceToCamera;

	/// <summary>
	/// Snaps the piece: ends the drag, hides the stars and plays the sound. The isCorrectPosition
	/// flag makes AddNewCorrectPosition count this item only once.
	/// </summary>
	private void DoSamePosition()
	{
		DraggedInstance = null;
		if (Game.currentGame != null)
		{
			starParticle.SetActive(false);
			transform.position = correctPosition;
			Game.currentGame.PlayEquipSound();
			if (!isCorrectPosition)
			{
				isCorrectPosition = true;
				Game.currentGame.AddNewCorrectPosition();
			}
			DestroyOutline();
		}
	}

	/// <summary>
	/// If neither an icon nor a child SpriteRenderer exists, the ref arguments keep their incoming
	/// values.
	/// </summary>
	public void GetIcon(ref Sprite iconSprite, ref Color iconColor)
	{
		if (null != this.iconSprite)
		{
			iconSprite = this.iconSprite;
			iconColor = this.iconColor;
			return;
		}
		SpriteRenderer spr = this.gameObject.GetComponentInChildren<SpriteRenderer>();
		if (null == spr)
		{
			return;
		}
		iconSprite = spr.sprite;
		iconColor = spr.color;
	}

	/// <summary>
	/// Checks the renderer's own object, then each parent in turn, until an EquippableItem turns up
	/// or the root is reached. It returns null if none is found.
	/// </summary>
	public static EquippableItem GetEquippableItemToWhichSpriteBelongs(SpriteRenderer spr)
	{
		if (null == spr)
		{
			return null;
		}
		var ret = spr.GetComponent<EquippableItem>();
		for (var parentSeeker = spr.transform; null == ret && null != parentSeeker.parent; parentSeeker = parentSeeker.parent, ret = parentSeeker.GetComponent<EquippableItem>())
		{
		}
		return ret;
	}

	/// <summary>
	/// The test uses a 0.2 box on x and y. On a miss it stores the current position, shines for 2
	/// seconds and starts a shake unless one is running.
	/// </summary>
	public bool IsCorrectPuzzlePostion()
	{
		if (AreNear(this.transform.position, correctPosition, 0.2f))
		{
			return true;
		}
		setDefaultPos();
		Shining(gameObject, 2f, Vector3.one);
		if (!isShaking)
		{
			isShaking = true;
			StartCoroutine(ShakeIt());
		}
		return false;
	}

	private void setDefaultPos()
	{
		defaultPos = transform.position;
		isShined = true;
	}

	/// <summary>
	/// For 33 frames it jitters within 1/22 units (about 0.045) of defaultPos, then puts the piece
	/// back exactly there.
	/// </summary>
	public IEnumerator ShakeIt()
	{
		Vector2 currentPos = defaultPos;
		for (int i = 0; i < 33; i++)
		{
			transform.position = currentPos + Random.insideUnitCircle / 22f;
			yield return new WaitForSeconds(Time.deltaTime);

			if (i == 33 - 1)
			{
				transform.position = currentPos;
				break;
			}
		}
		isShaking = false;
	}

	public void ShiningAndShake()
	{
		// Once isShined is set, later calls reuse the first recorded position as the shake centre.
		if (!isShined)
		{
			setDefaultPos();
		}
		Shining(gameObject, 2f, new Vector3(0.35f, 0.35f, 0.35f));
		if (!isShaking)
		{
			isShaking = true;
			StartCoroutine(ShakeIt());
		}
	}

	public void OnBeginDrag(PointerEventData eventData)
	{
		if (Game.currentGame.IsAllowDrag())
		{
			DraggedInstance = this.gameObject;
			startPosition = transform.position;
			// Using the item's z distance from the camera makes ScreenToWorldPoint land on the
			// piece's own plane.
			distanceToCamera = Mathf.Abs(startPosition.z - DollCameraZoom.instance.targetCamera.transform.position.z);
			offsetToMouse = startPosition - DollCameraZoom.instance.targetCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, distanceToCamera));
		}
	}

	public void OnDrag(PointerEventData eventData)
	{
		if (Game.currentGame.IsAllowDrag() && DraggedInstance != null)
		{
			// With more than one touch, the piece is left where it is during a multi-finger
			// gesture.
			if (Input.touchCount > 1)
			{
				return;
			}
			starParticle.SetActive(true);
			transform.position = DollCameraZoom.instance.targetCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, distanceToCamera)) + offsetToMouse;
			Game.currentGame.HideStatus();
			if (Game.currentGame.IsCheckSamePositionOnDrag())
			{
				if (AreNear(this.transform.position, correctPosition, 0.2f))
				{
					DoSamePosition();
				}
			}
			else
			{
				// Without mid-drag snapping, reaching within 0.05 only removes the outline; the
				// piece is not placed or counted.
				if (AreNear(this.transform.position, correctPosition, 0.05f))
				{
					DestroyOutline();
				}
			}
		}
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		if (Game.currentGame.IsAllowDrag())
		{
			if (Game.currentGame.IsHideStarOnEndDrag())
			{
				starParticle.SetActive(false);
			}
			DraggedInstance = null;
			offsetToMouse = Vector3.zero;
		}
	}

	/// <summary>
	/// This is a box test with strict bounds, so with the default minDistance of 0 it is always
	/// false.
	/// </summary>
	bool AreNear(Vector3 obj1, Vector3 obj2, float minDistance = 0.0f)
	{
		return obj1.x < obj2.x + minDistance && obj1.x > obj2.x - minDistance
			&& obj1.y < obj2.y + minDistance && obj1.y > obj2.y - minDistance;
	}
	#endregion
}
