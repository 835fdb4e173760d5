/*
 * Moves a box-shaped 2D character with ray casts and direct transform moves. The caller passes a
 * per-frame deltaMovement by ref to the horizontal, vertical and slope methods, which shorten or
 * bend it against platforms, edges and slopes and report outcomes through the shared
 * CharacterState2D_01 flags. Ray origins are kept as offsets from the transform, inset by a skin
 * width, and CalculateRayOrigins turns them into world points. Each platform under Level gets an
 * unparented shadow object holding its previous pose, so FromWhereThePlatformComes can measure how
 * far a platform moved and CheckIfSomethingIsInsidAban can push the character out of one that
 * moved into it. HandlePlatforms carries the character with the objects saved by
 * SetStandingOnAndSideForwardCollidedObjects and then clears StandingOn and SideForwardColliding,
 * so the collision pass has to find them again each frame before they are saved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[System.Serializable]
public class CharacterPhysics2D_01 {
	#region Parameters
	/// <summary>
	/// Rays start this far inside the box and add it back to their length, so a ray does not begin
	/// on a surface the box is touching; hit distances have it subtracted before they limit
	/// movement.
	/// </summary>
	private const float _skinWidth = 0.02f;
	/// <summary>
	/// With half the skin width, this places the overlap probe corners 0.01 inside the box, because
	/// the ray origins already sit 0.02 inside.
	/// </summary>
	private const float _thinSkinWidth = 0.01f;
	/// <summary>
	/// Object the character stands on this frame, set by the vertical, climbing and slope methods
	/// and cleared again at the end of HandlePlatforms.
	/// </summary>
	public GameObject StandingOn { get; private set; }
	/// <summary>
	/// Platform found overlapping the box by CheckIfSomethingIsInsidAban; HandlePlatforms uses it
	/// to carry the character sideways, but only while StandingOn is null.
	/// </summary>
	public GameObject SideForwardColliding { get; private set; }

	private float _maxOffsetForSideCollider;

	/// <summary>
	/// Set while the downward rays keep hitting the platform the character stood on when the swipe
	/// down began; it blocks the roll-back branch of RollingOnSlopeWhenYouWantToGoUp.
	/// </summary>
	private bool _isGoingThroughFirstPlatformInSwipeDown;

	/// <summary>
	/// Vertical rays are spread across the width and horizontal rays up the height. Spacing divides
	/// by the count minus one, so each count needs to be at least 2.
	/// </summary>
	private int _totalVerticalRay = 4;
	private int _totalhorizontalRay = 4;

	/// <summary>
	/// Maps each Platform, edge or Cloud object under Level to its unparented shadow transform,
	/// which UpdatePlatformsPositions keeps one frame behind the real object.
	/// </summary>
	private Dictionary<GameObject, Transform> _dictionaryOfPlatforms;

	/// <summary>
	/// The same objects as the dictionary keys, held in an array so UpdatePlatformsPositions and a
	/// repeat Initialization can index them.
	/// </summary>
	private GameObject[] _arrayOfPlatforms;
	private GameObject _lastStandingOn;
	private GameObject _lastSideForwardColliding;
	/// <summary>
	/// Last object landed on; while swiping down, vertical rays that hit it are skipped so the
	/// character drops through it.
	/// </summary>
	private GameObject _lastStandingOnBeforSwipeDown;

	/// <summary>
	/// Per-second caps; the rolling code multiplies them by Time.deltaTime to bound a single
	/// frame's move.
	/// </summary>
	public Vector2 maxVelocity;
	private float _width;
	private float _height;
	private float _verticalDistanceBetweenRays;
	private float _horizontalDistanceBetweenRays;

	/// <summary>
	/// World ray origins, rebuilt by CalculateRayOrigins from the collider-relative offsets.
	/// </summary>
	private Vector3 _raycastTopLeft;

	private Vector3 _raycastBottomRight;

	private Vector3 _raycastBottomLeft;

	/// <summary>
	/// Overlap probe corners, 0.01 inside the box; CheckIfSomethingIsInsidAban casts along the
	/// box's inner edges from this corner and the bottom-right one.
	/// </summary>
	private Vector3 TopLeftWithoutskinWidth;

	private Vector3 BottomRightWithoutskinWidth;

	/// <summary>
	/// This corner and the bottom-left one are derived in InterferenceAmountCalc from the other
	/// two.
	/// </summary>
	private Vector3 TopRightWithoutskinWidth;

	private Vector3 BottomLeftWithoutskinWidth;

	/// <summary>
	/// Exact distance between the probe corners on each axis (size minus 0.02), so a probe ray
	/// spans from one corner to the next.
	/// </summary>
	private float _widthWithoutThinSkin;

	private float _heightWithoutThinSkin;

	private float _angleOfCollider;

	/// <summary>
	/// Displacement of the overlapping platform at the character's position since the last shadow
	/// update; zero when no probe hits.
	/// </summary>
	private Vector3 DirectionOfMovement;

	/// <summary>
	/// Corner offsets from the transform position; the inverse-gravity version swaps top and
	/// bottom, so code reading the "bottom" origins gets the edge that faces gravity.
	/// </summary>
	private Vector3 _raycastTopLeftInCollider;

	private Vector3 _raycastBottomRightInCollider;

	private Vector3 _raycastBottomLeftInCollider;

	/// <summary>
	/// Character position saved in world space and in StandingOn's local space; HandlePlatforms
	/// maps the local point through the platform's new transform and moves the character by the
	/// difference.
	/// </summary>
	private Vector3 _activeGlobalPlatformPoint;

	private Vector3 _activeLocalPlatformPoint;

	/// <summary>
	/// The same pair, kept for SideForwardColliding.
	/// </summary>
	private Vector3 _activeGlobalPlatformPointForSide;

	private Vector3 _activeLocalPlatformPointForSide;

	/// <summary>
	/// Normal and angle from vertical of the last slope touched; later methods read the angle back
	/// to rebuild x from y or y from x.
	/// </summary>
	public Vector2 CollisionSlopeNormal { get; private set; }

	public float CollisionSlopeAngle { get; private set; }

	/// <summary>
	/// Walkable limit used by climbing, platform carrying and the overlap push; slopes at or above
	/// it trigger the roll-back in RollingOnSlopeWhenYouWantToGoUp.
	/// </summary>
	[Range (0, 90)]
	public float SlopeLimitAngle = 80f;

	/// <summary>
	/// In DescendSlope, the line between following the slope at walking speed and the faster slide
	/// branch.
	/// </summary>
	[Range (0, 90)]
	public float SlopeLimitAngleForDescendSlop = 80f;

	/// <summary>
	/// Downward vertical rays and the overlap probes use AllMask, upward rays use PlatformMask,
	/// forward rays use PlatformAndEdgeMask, and HandleEdgeIsNotFronted uses EdgeMask.
	/// </summary>
	public LayerMask AllMask;

	public LayerMask PlatformMask;

	public LayerMask EdgeMask;

	public LayerMask PlatformAndEdgeMask;

	/// <summary>
	/// Root scanned by Initialization; every descendant on the Platform, edge or Cloud layer is
	/// tracked.
	/// </summary>
	public Transform Level;

	public CharacterState2D_01 State;

	public BoxCollider2D _boxCollider;

	public Transform _transform;

	/// <summary>
	/// Time.time when the fall timer started; ChechForFall sets Falling once more than 0.1 s have
	/// passed.
	/// </summary>
	public float _fallingStartTime { get; private set; }

	/// <summary>
	/// Gap to the slope stored by the roll-back code; ForwardVerticalCollision ends the roll when a
	/// different object is hit farther away than this. It is set to 100 each time the roll-back
	/// condition is met.
	/// </summary>
	private float _distanceToslopeWhenRoleInGoUpSlope;

	/// <summary>
	/// Blended into x by Mathf.Lerp with t = Time.deltaTime*30, which Lerp clamps to 1. At 60 fps t
	/// is 0.5, so x moves halfway toward x times the multiplier; the descend multiplier works the
	/// same way.
	/// </summary>
	public float RollingOnGoUpSlopeMutiplayer = 1f;

	public float RollingOnDecsendSlopeMutiplayer = 1.5f;

	public float SlopeJumpLimitAngle = 70f;

	/// <summary>
	/// Last object hit by a forward ray; ForwardVerticalCollision compares it with StandingOn to
	/// resolve MayIdle.
	/// </summary>
	private GameObject ForwardPlatform;
	#endregion

	/// <summary>
	/// The other methods rely on the sizes, offsets and shadow dictionary built here. Size uses the
	/// absolute scale, so a collider of size (1,2) with scale (-1,1) gives _width 1 and
	/// _widthWithoutThinSkin 0.98.
	/// </summary>
	public void Initialization () {
		StandingOn = null;
		_lastStandingOn = null;
		_lastStandingOnBeforSwipeDown = null;
		SideForwardColliding = null;
		_lastSideForwardColliding = null;
		_width = _boxCollider.size.x * Mathf.Abs (_transform.localScale.x);
		_height = _boxCollider.size.y * Mathf.Abs (_transform.localScale.y);
		_widthWithoutThinSkin = _width - _skinWidth;
		_heightWithoutThinSkin = _height - _skinWidth;
		// Angle in degrees of the box diagonal. Example:
		// 1.02 by 2.02 gives atan(2.02/1.02), about 63 degrees. Push-out code compares an approach
		// angle with this to decide whether the push line starts on a side or on the top/bottom
		// edge.
		_angleOfCollider = Mathf.Rad2Deg * Mathf.Atan (_heightWithoutThinSkin / _widthWithoutThinSkin);
		ClaculateDistanceBetweenRays ();
		CalculateRayOriginsInCollider ();
		// On a repeat call, the shadow objects from the earlier call are destroyed before the
		// dictionary is replaced.
		if (_arrayOfPlatforms != null && _arrayOfPlatforms.Length > 0) {
			for (int i = 0; i < _arrayOfPlatforms.Length; i++) {
				UnityEngine.Object.Destroy (_dictionaryOfPlatforms[_arrayOfPlatforms[i]].gameObject);
			}
		}
		_dictionaryOfPlatforms = new Dictionary<GameObject, Transform> ();
		// GetComponentsInChildren includes Level's own transform, which comes first, so the loop
		// skips index 0 and covers all descendants, not only direct children.
		Transform[] transforms = Level.GetComponentsInChildren<Transform> ();
		GameObject[] platforms = new GameObject[transforms.Length - 1];
		for (int i = 0; i < transforms.Length - 1; i++) {
			GameObject child = transforms[i + 1].gameObject;
			if (child.layer == LayerMask.NameToLayer ("Platform") || child.layer == LayerMask.NameToLayer ("edge") ||
				child.layer == LayerMask.NameToLayer ("Cloud")) {
				// The shadow is a new root object named by its index; it copies the child's world
				// position and rotation and its local scale.
				GameObject newObj = new GameObject ();
				newObj.name = i.ToString ();
				newObj.transform.position = child.transform.position;
				newObj.transform.eulerAngles = child.transform.eulerAngles;
				newObj.transform.localScale = child.transform.localScale;
				_dictionaryOfPlatforms.Add (child, newObj.transform);
				platforms[i] = child;
			}
		}
		_arrayOfPlatforms = new GameObject[_dictionaryOfPlatforms.Count];
		// Slots for children on other layers are still null and are dropped here, so the array
		// holds exactly the dictionary keys.
		_arrayOfPlatforms = System.Array.FindAll (platforms, x => x != null);
	}

	/// <summary>
	/// Clears all four references, so the next HandlePlatforms carries the character with nothing.
	/// </summary>
	public void ResetCollidinPlatforms () {
		SideForwardColliding = _lastSideForwardColliding = StandingOn = _lastStandingOn = null;
	}

	// A swipe down in the air drops through nothing: it only hastens the landing.
	public void ForgetStandingOnBeforSwipeDown () {
		_lastStandingOnBeforSwipeDown = null;
	}

	/// <summary>
	/// Applies last frame's platform motion to the character. Call it before the collision pass,
	/// which has to set StandingOn again, and before SetStandingOnAndSideForwardCollidedObjects
	/// saves the new points.
	/// </summary>
	public void HandlePlatforms (Vector2 deltaMovement, float NormalizedHorizontalSpeed) {
		if (StandingOn != null) {
			// This is where the saved platform-local point lies now; its gap from the saved world
			// point is how far the platform moved.
			Vector3 newGlobalPlatformPoint = StandingOn.transform.TransformPoint (_activeLocalPlatformPoint);
			Vector3 moveDistance = (newGlobalPlatformPoint - _activeGlobalPlatformPoint);
			if (moveDistance != Vector3.zero) {
				moveDistance.z = 0;
				// && binds before ||. The full move applies when the platform rises or stays still
				// on a walkable slope, is tagged Corner, or moves x the way the input points.
				// Otherwise only x applies: for example, (0.1, -0.05) with input -1 keeps only the
				// 0.1 along x.
				if (moveDistance.y >= 0 && CollisionSlopeAngle < SlopeLimitAngle ||
					StandingOn.tag == "Corner" || moveDistance.x * NormalizedHorizontalSpeed > 0) {
					_transform.Translate (moveDistance, Space.World);
				} else {
					_transform.Translate (new Vector3 (moveDistance.x, 0, 0), Space.World);
				}
			}
		}
		// The sideways carry from an overlapping platform applies only when nothing is underfoot,
		// and only along x.
		if (SideForwardColliding != StandingOn && StandingOn == null && SideForwardColliding != null) {
			Vector3 newGlobalPlatformPoint = SideForwardColliding.transform.TransformPoint (_activeLocalPlatformPointForSide);
			Vector3 moveDistance = (newGlobalPlatformPoint - _activeGlobalPlatformPointForSide);
			if (moveDistance.magnitude >= 0.0001f) {
				_transform.Translate (new Vector3 (moveDistance.x, 0, 0), Space.World);
			}
		}
		// Cleared so that only objects found again this frame are carried next frame.
		StandingOn = null;
		SideForwardColliding = null;
	}

	/// <summary>
	/// Spacing over the box, inset by the skin at both ends. Example: height 2, skin 0.02 and four
	/// horizontal rays give 1.96/3, about 0.653, between rays.
	/// </summary>
	public void ClaculateDistanceBetweenRays () {
		float height = (_boxCollider.size.y * Mathf.Abs (_transform.localScale.y)) - (_skinWidth * 2);
		float width = (_boxCollider.size.x * Mathf.Abs (_transform.localScale.x)) - (_skinWidth * 2);
		_verticalDistanceBetweenRays = height / (_totalhorizontalRay - 1);
		_horizontalDistanceBetweenRays = width / (_totalVerticalRay - 1);
	}

	/// <summary>
	/// Offsets ignore rotation and scale the collider offset by the absolute scale. Example: size
	/// (1,2), offset 0 and scale 1 give top-left (-0.48, 0.98), bottom-left (-0.48, -0.98) and
	/// bottom-right (0.48, -0.98).
	/// </summary>
	public void CalculateRayOriginsInCollider () {
		Vector2 size = new Vector2 (_boxCollider.size.x * Mathf.Abs (_transform.localScale.x),
			_boxCollider.size.y * Mathf.Abs (_transform.localScale.y)) / 2;
		Vector2 _colliderCenter = new Vector2 (_boxCollider.offset.x * Mathf.Abs (_transform.localScale.x),
			_boxCollider.offset.y * Mathf.Abs (_transform.localScale.y));
		_raycastTopLeftInCollider = new Vector3 (_colliderCenter.x - size.x + _skinWidth, _colliderCenter.y + size.y - _skinWidth);
		_raycastBottomLeftInCollider = new Vector3 (_colliderCenter.x - size.x + _skinWidth, _colliderCenter.y - size.y + _skinWidth);
		_raycastBottomRightInCollider = new Vector3 (_colliderCenter.x + size.x - _skinWidth, _colliderCenter.y - size.y + _skinWidth);
	}

	/// <summary>
	/// For upside-down gravity the collider offset's y is negated, the "bottom" origins go on the
	/// top edge and "top-left" goes on the bottom edge; callers then negate their ray steps along
	/// the height.
	/// </summary>
	public void CalculateRayOriginsInColliderForInverseGravity () {
		Vector2 size = new Vector2 (_boxCollider.size.x * Mathf.Abs (_transform.localScale.x),
			_boxCollider.size.y * Mathf.Abs (_transform.localScale.y)) / 2;
		Vector2 _colliderCenter = new Vector2 (_boxCollider.offset.x * Mathf.Abs (_transform.localScale.x),
			-_boxCollider.offset.y * Mathf.Abs (_transform.localScale.y));
		_raycastBottomLeftInCollider = new Vector3 (_colliderCenter.x - size.x + _skinWidth, _colliderCenter.y + size.y - _skinWidth);
		_raycastTopLeftInCollider = new Vector3 (_colliderCenter.x - size.x + _skinWidth, _colliderCenter.y - size.y + _skinWidth);
		_raycastBottomRightInCollider = new Vector3 (_colliderCenter.x + size.x - _skinWidth, _colliderCenter.y + size.y - _skinWidth);
	}

	/// <summary>
	/// Call after every move of the transform; the overlap check does so after pushing the
	/// character.
	/// </summary>
	public void CalculateRayOrigins () {
		_raycastTopLeft = _transform.position + _raycastTopLeftInCollider; // Remember the this variable have negative value at x or y
		_raycastBottomLeft = _transform.position + _raycastBottomLeftInCollider;
		_raycastBottomRight = _transform.position + _raycastBottomRightInCollider;
	}

	/// <summary>
	/// Casts forward rays from the leading bottom corner, stepping up the side, each |x| plus skin
	/// long. A hit can stop a dash, start a climb, lift the character at an edge, or cut x to the
	/// free distance; each cut shortens rayLength so later rays keep only nearer hits.
	/// </summary>
	public void ForwardHorizontalCollision (ref Vector2 deltaMovement) {
		bool movingRightSide = deltaMovement.x > 0;
		float sign = Mathf.Sign (deltaMovement.x);
		float rayLength = Mathf.Abs (deltaMovement.x) + _skinWidth;
		Vector2 direction = movingRightSide ? Vector2.right : Vector2.left;
		Vector3 origin = movingRightSide ? _raycastBottomRight : _raycastBottomLeft;
		for (int i = 0; i < _totalhorizontalRay; i++) {
			// The step is negated under inverse gravity because the "bottom" origins lie on the
			// top edge.
			Vector2 rayOrigin = new Vector2 (origin.x, origin.y + (i * _verticalDistanceBetweenRays * (State.InverseGravity ? -1 : 1)));
			Debug.DrawRay (rayOrigin, direction * rayLength, Color.red);
			RaycastHit2D raycast = Physics2D.Raycast (rayOrigin, direction * rayLength, rayLength, PlatformAndEdgeMask);
			if (raycast) {
				float calculatedAngle = 0f;
				if (!State.InverseGravity) {
					// The angle is measured against the up direction of the current gravity, so
					// flat ground reads 0 and a wall reads 90.
					calculatedAngle = Vector2.Angle (raycast.normal, Vector2.up);
				} else {
					calculatedAngle = Vector2.Angle (raycast.normal, Vector2.down);
				}

				ForwardPlatform = raycast.collider.gameObject;

				if (State.Dashing) {
					State.StopDashing_UpdateStates ();
					// x is cut to the free distance only when |x·Δt| exceeds 13; y becomes a small
					// downward step of 50·Δt².
					if (Mathf.Abs (deltaMovement.x * Time.deltaTime) > 13) {
						deltaMovement.x = Mathf.Sign (deltaMovement.x) * (raycast.distance - _skinWidth);
					}
					deltaMovement.y = -50f * Time.deltaTime * Time.deltaTime;
				} else if (i == 0 && calculatedAngle <= SlopeLimitAngle) {
					ClimbSlope (ref deltaMovement, calculatedAngle, raycast.collider.gameObject, raycast.normal);
				}
				// An edge-layer hit while not climbing lifts y by a third of the collider height
				// and ends the loop, so the remaining rays are not checked.
				if (raycast.collider.gameObject.layer == LayerMask.NameToLayer ("edge") && !State.IsMovingUpSlope) {
					cilmbFromEdge (raycast);
					float groundCheckRange = _boxCollider.size.y * Mathf.Abs (_transform.localScale.y);
					deltaMovement.y = groundCheckRange / 3;
					State.ClimbFromEdge_UpdateStates ();
					break;
				} else if (!State.IsMovingUpSlope || calculatedAngle > SlopeLimitAngle) {
					if (!State.IsRollingWhenGoUpSople) {
						deltaMovement.x = (raycast.distance - _skinWidth) * sign; // It's important 
						rayLength = raycast.distance;
						if (State.IsMovingUpSlope) {
							// y is rebuilt from the previous slope angle before that angle is
							// overwritten. Example: old angle 30° and x 0.1 give y of about 0.058.
							deltaMovement.y = Mathf.Tan (CollisionSlopeAngle * Mathf.Deg2Rad) * Mathf.Abs (deltaMovement.x);
							CollisionSlopeAngle = calculatedAngle;
							CollisionSlopeNormal = raycast.normal;
						}
						// A wall that is too steep marks MayIdle; ForwardVerticalCollision later
						// turns it into Idle when the wall is a Corner or differs from the ground.
						if (calculatedAngle > SlopeLimitAngle && !State.IsRollingWhenGoUpSople && !State.IsSwipingup && !State.IsIdle) {
							// if slope angle is greater than SlopeLimitAngle Angle and role is not a roll to Idle
							State.MayIdle_UpdateStates ();
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Casts rays along the gravity axis from the top or "bottom" edge, shifted by x so they test
	/// where the box will be after the horizontal move. Hits cut y, pick StandingOn from the hit
	/// nearest the pivot, and set state; on a slope x is recomputed from the cut y, and a final
	/// side ray checks for a change of slope.
	/// </summary>
	public void ForwardVerticalCollision (ref Vector2 deltaMovement) {
		bool movingUp;
		if (!State.InverseGravity) {
			movingUp = deltaMovement.y > 0;
		} else {
			movingUp = deltaMovement.y < 0;
		}
		float sign = Mathf.Sign (deltaMovement.y);
		float rayLength = Mathf.Abs (deltaMovement.y) + _skinWidth;
		Vector2 direction;
		if (!State.InverseGravity) {
			direction = movingUp ? Vector2.up : Vector2.down;
		} else {
			direction = movingUp ? Vector2.down : Vector2.up;
		}
		// Top and bottom origins are already swapped for inverse gravity, so this picks the edge
		// facing the move.
		Vector3 origin = movingUp ? _raycastTopLeft : _raycastBottomLeft;
		float minimumDistance = float.MaxValue;
		// Moving up, only platform-layer objects block; moving down, anything in AllMask does.
		LayerMask mask = movingUp ? PlatformMask : AllMask;
		int numberOfMiss = 0;
		// Follow deltaMovement.x (in the top and bottom)
		origin.x += deltaMovement.x;
		for (int i = 0; i < _totalVerticalRay; i++) {
			Vector2 rayOrigin = new Vector2 (origin.x + (i * _horizontalDistanceBetweenRays), origin.y);
			Debug.DrawRay (rayOrigin, direction * rayLength, Color.red);
			RaycastHit2D raycast = Physics2D.Raycast (rayOrigin, direction, rayLength, mask);
			if (State.Dashing && raycast) {
				State.StopDashing_UpdateStates ();
				if (Mathf.Abs (deltaMovement.x * Time.deltaTime) > 13) {
					deltaMovement.x = Mathf.Sign (deltaMovement.x) * (raycast.distance - _skinWidth);
				}
				deltaMovement.y = -50f * Time.deltaTime * Time.deltaTime;
			}
			// While rolling, a hit on a different object beyond the stored gap, or on a Corner,
			// stops the roll and zeroes the move.
			if (State.IsRollingWhenGoUpSople && raycast) {
				if ((StandingOn != raycast.collider.gameObject && Mathf.Abs (deltaMovement.y) > Mathf.Abs (_distanceToslopeWhenRoleInGoUpSlope)
						|| raycast.transform.tag == "Corner")) {
					State.Idle_UpdateStates ();
					deltaMovement = Vector2.zero;
				}
			}
			// Misses count only when moving down; if every ray misses, the fall timer below
			// starts.
			if (!raycast && !movingUp) {
				numberOfMiss++;
			}
			if (raycast && !State.IsSlidingFromEdge) {
				// The platform left by a swipe down is skipped so the character falls through it;
				// a hit on any other object clears the flag.
				if (State.IsswipingDown && raycast.collider.gameObject == _lastStandingOnBeforSwipeDown) {
					_isGoingThroughFirstPlatformInSwipeDown = true;
					continue;
				} else if (State.IsswipingDown) {
					_isGoingThroughFirstPlatformInSwipeDown = false;
				}
				// A hit at distance 0 means the ray began inside a collider; it is ignored unless
				// swiping down.
				if (raycast.distance == 0 && !State.IsswipingDown) {
					continue;
				}
				if (!State.IsRollingWhenGoUpSople) {
					// Cut y to the free distance and shorten rayLength so later rays keep only
					// nearer hits.
					deltaMovement.y = (raycast.distance - _skinWidth) * sign;
					rayLength = raycast.distance;
				}
				_isGoingThroughFirstPlatformInSwipeDown = false;
				if (State.IsMovingUpSlope) {
					// Keeps the move on the slope with x = y / tan(angle). Example: y 0.05 on a
					// 30° slope gives x of about 0.087 in x's direction.
					deltaMovement.x = deltaMovement.y / Mathf.Tan (CollisionSlopeAngle * Mathf.Deg2Rad) * Mathf.Sign (deltaMovement.x);
				}
				if (movingUp) {
					State.CollidingAbove_UpdateStates ();
				} else {
					State.StandingOnSth_UpdateStates ();
					// Of all the hitting rays, the one whose point lies vertically nearest the
					// transform pivot sets StandingOn and the slope angle.
					float disFromObjectsPos = _transform.position.y - raycast.point.y;
					if (Mathf.Abs (disFromObjectsPos) < Mathf.Abs (minimumDistance)) {
						CollisionSlopeAngle = Vector2.Angle (raycast.normal, Vector2.up);
						minimumDistance = Mathf.Abs (disFromObjectsPos);
						StandingOn = raycast.collider.gameObject;
						_lastStandingOnBeforSwipeDown = raycast.collider.gameObject;

					}
				}
			}
			// Resolves a MayIdle set by the horizontal pass.
			if (State.MayIdle) {
				if ((StandingOn != null && ForwardPlatform != StandingOn) || ForwardPlatform.tag == "Corner") {
					State.Idle_UpdateStates ();
				}
			}
		}
		// Every ray missed while idle, so start the fall timer that ChechForFall reads.
		if (numberOfMiss == _totalVerticalRay && State.IsIdle && !State.Fallingstarted) {
			State.Fallingstarted_UpdateStates ();
			_fallingStartTime = Time.time;
		}
		// After climbing, a forward ray from the leading bottom corner, raised by y, looks for a
		// slope of another angle. If it finds one, x is cut to reach it and its angle and normal
		// are adopted.
		if (State.IsMovingUpSlope) {
			bool movingRightSide = deltaMovement.x > 0;
			float sign2 = Mathf.Sign (deltaMovement.x);
			rayLength = Mathf.Abs (deltaMovement.x) + _skinWidth;
			direction = movingRightSide ? Vector2.right : Vector2.left;
			origin = (movingRightSide ? _raycastBottomRight : _raycastBottomLeft) + (Vector3.up * deltaMovement.y);
			RaycastHit2D raycast = Physics2D.Raycast (origin, direction * rayLength, rayLength, AllMask);
			if (raycast) {
				float calculatedAngle = Vector2.Angle (raycast.normal, Vector2.up);
				if (calculatedAngle != CollisionSlopeAngle) {
					deltaMovement.x = (raycast.distance - _skinWidth) * sign2;
					CollisionSlopeAngle = calculatedAngle;
					CollisionSlopeNormal = raycast.normal;
				}
			}
		}
	}

	/// <summary>
	/// Turns forward speed into motion along the slope: y = sin(a)·|x| and x = cos(a)·|x|, with y
	/// negated under inverse gravity. Example: x 0.2 on 30° gives y 0.1 and x of about 0.173.
	/// Applied only while falling or when the current upward y is not larger, so a jump is not
	/// flattened.
	/// </summary>
	public void ClimbSlope (ref Vector2 deltaMovement, float slopeAngle, GameObject colliderBelow, Vector2 normalOfSlope) {
		float moveDistance = Mathf.Abs (deltaMovement.x);
		float climbYDeltaMovement = Mathf.Sin (slopeAngle * Mathf.Deg2Rad) * moveDistance * (State.InverseGravity ? -1 : 1);
		if (deltaMovement.y < 0 || Mathf.Abs (deltaMovement.y) <= Mathf.Abs (climbYDeltaMovement)) {
			deltaMovement.y = climbYDeltaMovement;
			deltaMovement.x = Mathf.Cos (slopeAngle * Mathf.Deg2Rad) * moveDistance * Mathf.Sign (deltaMovement.x);
			State.ClimbSlope_UpdateStates ();
			CollisionSlopeAngle = slopeAngle;
			CollisionSlopeNormal = normalOfSlope;
			StandingOn = colliderBelow;
			_lastStandingOnBeforSwipeDown = colliderBelow;
		}
	}

	/// <summary>
	/// Looks 10 units along gravity below the leading corner, chosen by input. When the ground
	/// ahead rises at or above SlopeLimitAngle and is within reach this frame, the character rolls
	/// back down it instead of moving forward. Edge-layer hits are only logged.
	/// </summary>
	public void RollingOnSlopeWhenYouWantToGoUp (ref Vector2 deltaMovement) {
		bool movingRightSide = (State.NormalizedHorizontalSpeed > 0) ? true : false;
		float sign = Mathf.Sign (State.NormalizedHorizontalSpeed);
		Vector2 direction = Vector2.down;
		if (!State.InverseGravity) {
			direction = Vector2.down;
		} else {
			direction = Vector2.up;
		}
		Vector3 origin = movingRightSide ? _raycastBottomRight : _raycastBottomLeft;
		RaycastHit2D raycast = Physics2D.Raycast (origin, direction, 10f, AllMask);
		Debug.DrawRay (origin, (direction * 10f), Color.yellow);
		float angle = Vector2.Angle (raycast.normal, Vector2.up);
		if (raycast && raycast.collider.gameObject.layer == LayerMask.NameToLayer ("edge")) {
			Debug.Log (raycast.collider.transform.position);
			Debug.Log (raycast.collider.transform.parent.position);
		} else if (raycast) {
			// A normal.x opposite to the input sign means the ground rises in the input direction.
			if (Mathf.Sign (raycast.normal.x) != sign && angle >= SlopeLimitAngle && !_isGoingThroughFirstPlatformInSwipeDown) {
				// Reach test: the gap left after this frame's y is within the rise over |x|
				// (scaled by the multiplier), or the whole gap is within |y|.
				if (raycast.distance - _skinWidth - Mathf.Abs (deltaMovement.y) <= Mathf.Tan (angle * Mathf.Deg2Rad) * Mathf.Abs (deltaMovement.x) * RollingOnGoUpSlopeMutiplayer ||
					raycast.distance - _skinWidth <= Mathf.Abs (deltaMovement.y)) {
					// Reset before the branches; the descending branch leaves it at 100.
					_distanceToslopeWhenRoleInGoUpSlope = 100;
					if (angle < 70f && !State.IsMovingDownSlope) {
						_distanceToslopeWhenRoleInGoUpSlope = raycast.distance - _skinWidth;
						// x is reversed and blended toward x times the multiplier; y follows the
						// slope down and also closes the gap to the ground.
						deltaMovement.x = -Mathf.Lerp (deltaMovement.x, deltaMovement.x * RollingOnGoUpSlopeMutiplayer, Time.deltaTime * 30);
						deltaMovement.y = -Mathf.Abs (deltaMovement.x) * Mathf.Tan (angle * Mathf.Deg2Rad) - raycast.distance + _skinWidth;
						// If that exceeds a per-frame cap, y is set to the cap and x is rebuilt so
						// the move stays on the slope, opposite the input. Example: angle 60°, gap
						// 0, maxVelocity.y 10 and Δt 0.02 give y -0.2 and x of about 0.115.
						if (Mathf.Abs (deltaMovement.y) > maxVelocity.y * Time.deltaTime || Mathf.Abs (deltaMovement.x) > maxVelocity.x * Time.deltaTime) {
							deltaMovement.y = -maxVelocity.y * Time.deltaTime;
							deltaMovement.x = ((Mathf.Abs (deltaMovement.y) - raycast.distance + _skinWidth) / Mathf.Tan (angle * Mathf.Deg2Rad)) * -Mathf.Sign (State.NormalizedHorizontalSpeed);
						}
						CollisionSlopeAngle = angle;
						CollisionSlopeNormal = raycast.normal;
						State.RollingUnderLimit_UpdateStates ();
						StandingOn = raycast.collider.gameObject;
						_lastStandingOnBeforSwipeDown = raycast.collider.gameObject;
					} else if (!State.IsMovingDownSlope) {
						_distanceToslopeWhenRoleInGoUpSlope = raycast.distance - _skinWidth;
						deltaMovement.y = -maxVelocity.y * Time.deltaTime;
						deltaMovement.x = ((Mathf.Abs (deltaMovement.y) - raycast.distance + _skinWidth) / Mathf.Tan (angle * Mathf.Deg2Rad)) * -Mathf.Sign (State.NormalizedHorizontalSpeed);
						CollisionSlopeAngle = angle;
						CollisionSlopeNormal = raycast.normal;
						State.RollingUpLimit_UpdateStates ();
						StandingOn = raycast.collider.gameObject;
						_lastStandingOnBeforSwipeDown = raycast.collider.gameObject;
					} else {
						// Already descending: drop onto the ground and stop.
						deltaMovement.y = -(raycast.distance - _skinWidth);
						deltaMovement.x = 0;
						State.Idle_UpdateStates ();
					}
				}
			}

		}
	}

	/// <summary>
	/// Keeps the character on ground that falls away in the input direction. A short ray from the
	/// rear bottom corner must find platform ground within this frame's fall; a longer ray then
	/// reaches the slope under the whole box. The rays point down whatever the gravity.
	/// </summary>
	public void DescendSlope (ref Vector2 deltaMovement) {
		bool movingRightSide = deltaMovement.x > 0;
		float sign = State.NormalizedHorizontalSpeed;
		Vector2 direction = Vector2.down;
		Vector3 origin = movingRightSide ? _raycastBottomLeft : _raycastBottomRight;
		// The origin is the rear corner relative to the input, replacing the x chosen just above.
		origin.x = State.NormalizedHorizontalSpeed > 0 ? _raycastBottomLeft.x : _raycastBottomRight.x;
		RaycastHit2D raycast = Physics2D.Raycast (origin, direction, Mathf.Abs (deltaMovement.y) + _skinWidth, PlatformMask);
		Debug.DrawRay (origin, direction * Mathf.Abs (deltaMovement.y), Color.blue);
		if (raycast) {
			float angle = Vector2.Angle (raycast.normal, Vector2.up);
			// The longer ray adds half the width times the slope's rise. Example: width 1 on 30°
			// adds about 0.289.
			float deltaToCollision = Mathf.Abs (deltaMovement.y) + _skinWidth + Mathf.Abs (_width * Mathf.Tan (angle * Mathf.Deg2Rad) / 2);
			raycast = Physics2D.Raycast (origin, direction, deltaToCollision, AllMask);
			Debug.DrawRay (origin, direction * deltaToCollision, Color.white);
			angle = Vector2.Angle (raycast.normal, Vector2.up);
			if (raycast) {
				// Mathf.Sign gives ±1, so this passes only when NormalizedHorizontalSpeed equals
				// the sign of the normal's x, meaning the ground drops toward the input.
				if (Mathf.Sign (raycast.normal.x) == sign) {
					if (angle != 0 && angle <= SlopeLimitAngleForDescendSlop) {
						// Follows the slope at walking speed. Example: x 0.1 on a 30° slope lowers
						// y by about 0.058.
						deltaMovement.y -= Mathf.Abs (deltaMovement.x) * Mathf.Tan (angle * Mathf.Deg2Rad);
						CollisionSlopeAngle = angle;
						CollisionSlopeNormal = raycast.normal;
						State.DescendSlopeUnderLimit_UpdateStates ();
						StandingOn = raycast.collider.gameObject;
						_lastStandingOnBeforSwipeDown = raycast.collider.gameObject;
					} else if (angle != 0) {
						// Too steep, and only when grounded or within reach: speed up x, lower y
						// along the slope, cap the drop at 25·Δt (0.5 at Δt 0.02), then rebuild x
						// from y so the move stays on the slope line.
						if (State.Grounded || raycast.distance - _skinWidth <= Mathf.Abs (deltaMovement.y)) {
							deltaMovement.x = Mathf.Lerp (deltaMovement.x, deltaMovement.x * RollingOnDecsendSlopeMutiplayer, Time.deltaTime * 30);
							deltaMovement.y -= Mathf.Abs (deltaMovement.x) * Mathf.Tan (angle * Mathf.Deg2Rad);
							Debug.Log(deltaMovement.x + " y " + deltaMovement.y);
							deltaMovement.y = Mathf.Max (deltaMovement.y, -25 * Time.deltaTime);
							deltaMovement.x = Mathf.Abs (deltaMovement.y / Mathf.Tan (angle * Mathf.Deg2Rad)) * Mathf.Sign (deltaMovement.x);
							Debug.Log(deltaMovement.x + " y " + deltaMovement.y);
							CollisionSlopeAngle = angle;
							CollisionSlopeNormal = raycast.normal;
							State.DescendSlopeUpLimit_UpdateStates ();
							StandingOn = raycast.collider.gameObject;
							_lastStandingOnBeforSwipeDown = raycast.collider.gameObject;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Pushes the character sideways out of platform geometry it overlaps. Rays of length _width
	/// run from the rear bottom corner in the input direction, stepping up the height; the nearest
	/// hit gives a shift of (_width − distance) against the input, multiplied by
	/// NormalizedHorizontalSpeed. Example: width 1, a hit at 0.7 and input 1 give −0.3.
	/// </summary>
	public void CorrectHorizontalPlacement (Vector2 deltaMovement) {
		int numOfTry = 0;
		float totalSlopeInregment = 0.0f;
		float slopeIncrement = 0.0f;
		float newSlopeIngremnet = 0.0f;
		bool movingRightside = deltaMovement.x > 0;
		float sign = Mathf.Sign (deltaMovement.x);
		movingRightside = State.NormalizedHorizontalSpeed > 0;
		sign = State.NormalizedHorizontalSpeed;
		float rayLength = _width;
		Vector2 direction = movingRightside ? Vector2.right : Vector2.left;
		Vector3 origin = movingRightside ? _raycastBottomLeft : _raycastBottomRight;
		Vector3 refOrigin = movingRightside ? _raycastBottomLeft : _raycastBottomRight;
		if (movingRightside) {
			origin.x -= _skinWidth;
		} else {
			origin.x += _skinWidth;
		}
		// numOfTry < 1 lets the body run once.
		while (totalSlopeInregment < _width && numOfTry < 1) {
			numOfTry++;
			origin = refOrigin + (Vector3.right * slopeIncrement);
			RaycastHit2D raycast;
			float minDistance = float.MaxValue;
			float newSlopeCaultered = 0;
			int numOfMisses = 0;
			for (int i = 0; i < _totalhorizontalRay; i++) {
				Vector2 rayOrigin = new Vector2 (origin.x, origin.y + (i * _verticalDistanceBetweenRays));
				Debug.DrawRay (rayOrigin, direction * rayLength, Color.cyan);
				raycast = Physics2D.Raycast (rayOrigin, direction, rayLength, PlatformMask);
				// A ray that starts inside a collider ends the search, and the shift then comes
				// from the opposite-direction cast in HorizontalColliderFromBackward.
				if (raycast && raycast.distance == 0) {
					// stop iteration because it's zero throshold
					totalSlopeInregment = _width;
					slopeIncrement = HorizontalColliderFromBackward ();
					minDistance = raycast.distance;
					break;
				}
				if (raycast) {
					if (minDistance > raycast.distance) {
						newSlopeCaultered = (_width - raycast.distance) * -sign;
						totalSlopeInregment = raycast.distance;
						minDistance = raycast.distance;
					}
				} else {
					numOfMisses++;
				}
			}
			// When every ray misses, the loop ends and the shift stays 0.
			if (numOfMisses == _totalhorizontalRay) totalSlopeInregment = _width;
			newSlopeIngremnet += newSlopeCaultered;
			if (Mathf.Abs (newSlopeIngremnet) > Mathf.Abs (slopeIncrement)) {
				slopeIncrement = newSlopeIngremnet;
			} else if (minDistance >= _width) {
				slopeIncrement = newSlopeIngremnet;
			}
			// When the backward cast was not used, a nearest hit closer than the skin counts as
			// touching and gives no shift.
			if (numOfTry == 1 && minDistance < _skinWidth && totalSlopeInregment < _width) {
				slopeIncrement = 0;
			}
		}
		_transform.Translate (slopeIncrement, 0, 0, Space.World);
	}

	/// <summary>
	/// Lifts the character out of ground it has sunk into. Rays of length _height run down from the
	/// top edge across the width, and the nearest non-zero hit gives a lift of _height − (origin.y
	/// − hit.y). Example: height 2 and a hit 1.7 below the start give 0.3.
	/// </summary>
	public void VerticalDownwardCollider () {
		float totalSlopeInregment = 0.0f;
		float slopeIncrement = 0.0f;
		float newSlopeIngremnet = 0.0f;
		Vector3 origin = _raycastTopLeft;
		Vector3 refOrigin = _raycastTopLeft;
		int numOfTry = 0;
		// Up to three tries; each starts above the previous lift, and the lift grows by whatever
		// the new rays still find.
		while (totalSlopeInregment < _height && numOfTry < 3) { // height
			int missHitNum = 0;
			float slopeCaultered = 0.0f;
			float minDistance = float.MaxValue;
			numOfTry++;
			origin = refOrigin + (Vector3.up * slopeIncrement);
			origin.y += _skinWidth;
			Vector2 direction = Vector2.down;
			LayerMask mask = AllMask;
			for (int i = 0; i < _totalVerticalRay; i++) { // height
				Vector2 rayOrigin = new Vector2 (origin.x + (i * _horizontalDistanceBetweenRays), origin.y);
				Debug.DrawRay (rayOrigin, direction * _height, Color.yellow);
				RaycastHit2D raycast = Physics2D.Raycast (rayOrigin, direction, _height, mask);
				if (raycast) {
					// Rays that start inside a collider are skipped and are not counted as misses.
					if (raycast.distance == 0)
						continue;
					if (minDistance > raycast.distance) {
						slopeCaultered = _height - (origin.y - raycast.point.y); // We want from top tho; so calculate (Height - dis)
						totalSlopeInregment = raycast.distance;
						minDistance = raycast.distance;
					}
				} else {
					missHitNum++;
				}
			}
			if (missHitNum == _totalVerticalRay) totalSlopeInregment = _height;
			newSlopeIngremnet += slopeCaultered;
			if (Mathf.Abs (newSlopeIngremnet) > Mathf.Abs (slopeIncrement)) {
				slopeIncrement = newSlopeIngremnet;
			} else if (minDistance >= _height) {
				slopeIncrement = newSlopeIngremnet;
			}
			// Still touching after the third try, so give up and do not move.
			if (numOfTry == 3 && minDistance < _skinWidth) {
				slopeIncrement = 0;
			}
		}
		_transform.Translate (0, slopeIncrement, 0, Space.World);
	}

	/// <summary>
	/// Mirrors CorrectHorizontalPlacement: rays run from the front bottom corner back against the
	/// input, and the nearest hit gives (_width − distance) toward the input. Returns the shift
	/// without moving the character; a ray that starts inside a collider stops the cast.
	/// </summary>
	public float HorizontalColliderFromBackward () {
		int numOfTry = 0;
		float totalSlopeInregment = 0.0f;
		float slopeIncrement = 0.0f;
		float newSlopeIngremnet = 0.0f;
		bool movingRightside = State.NormalizedHorizontalSpeed > 0;
		float sign = State.NormalizedHorizontalSpeed;
		float rayLength = _width;
		Vector2 direction = movingRightside ? Vector2.left : Vector2.right;
		Vector3 origin = movingRightside ? _raycastBottomRight : _raycastBottomLeft;
		Vector3 refOrigin = movingRightside ? _raycastBottomRight : _raycastBottomLeft;
		if (movingRightside) {
			origin.x += _skinWidth;
		} else {
			origin.x -= _skinWidth;
		}
		while (totalSlopeInregment < _width && numOfTry < 1) {
			numOfTry++;
			origin = refOrigin + (Vector3.right * slopeIncrement);
			RaycastHit2D raycast;
			float minDistance = float.MaxValue;
			float newSlopeCaultered = 0;
			int numOfMisses = 0;
			for (int i = 0; i < _totalhorizontalRay; i++) {
				Vector2 rayOrigin = new Vector2 (origin.x, origin.y + (i * _verticalDistanceBetweenRays));
				raycast = Physics2D.Raycast (rayOrigin, direction, rayLength, PlatformMask);
				if (raycast && raycast.distance == 0) {
					totalSlopeInregment = _width;
					break;
				}
				if (raycast) {
					if (minDistance > raycast.distance) {
						newSlopeCaultered = (_width - raycast.distance) * sign;
						totalSlopeInregment = raycast.distance;
						minDistance = raycast.distance;
					}
				} else {
					numOfMisses++;
				}
			}
			if (numOfMisses == _totalhorizontalRay) totalSlopeInregment = _width;
			newSlopeIngremnet += newSlopeCaultered;
			if (Mathf.Abs (newSlopeIngremnet) > Mathf.Abs (slopeIncrement)) {
				slopeIncrement = newSlopeIngremnet;
			} else if (minDistance >= _width) {
				slopeIncrement = newSlopeIngremnet;
			}
			if (numOfTry == 1 && minDistance < _skinWidth) {
				slopeIncrement = 0;
			}
		}
		return slopeIncrement;
	}

	/// <summary>
	/// Casts along y from the leading bottom corner (chosen by input when x is 0), at least 0.03
	/// long, against EdgeMask only. Finding an edge returns false; finding none sets
	/// SlidingFromEdge, zeroes x and returns true.
	/// </summary>
	public bool HandleEdgeIsNotFronted (ref Vector2 deltaMovement) {
		Vector2 originOfRaycast2 = deltaMovement.x > 0 ? _raycastBottomRight : _raycastBottomLeft;
		if (deltaMovement.x == 0) {
			originOfRaycast2 = State.NormalizedHorizontalSpeed > 0 ? _raycastBottomRight : _raycastBottomLeft;
		}
		Vector2 direction = deltaMovement.y > 0 ? Vector2.up : Vector2.down;
		float heightOfGroungCheck = Mathf.Max (Mathf.Abs (deltaMovement.y) + _skinWidth, 0.03f);
		RaycastHit2D raycastEdge = Physics2D.Raycast (originOfRaycast2, direction, heightOfGroungCheck,
			EdgeMask);
		if (raycastEdge) {
			return false;
		} else {
			Debug.Log ("edge");
			State.SlidingFromEdge_UpdateStates ();
			deltaMovement.x = 0;
			return true;
		}
	}

	public void cilmbFromEdge (RaycastHit2D rayCastHit) {
		if (!State.Grounded) {
		}
	}

	/// <summary>
	/// Pushes the character out of a platform that moved into it. Probe rays run along the box's
	/// inner edges: from top-left, right along the top and down the left side; from bottom-right,
	/// left along the bottom and up the right side, with directions flipped under inverse gravity.
	/// The first hit, checked top, right side, left side, bottom, picks the platform and its
	/// displacement.
	/// </summary>
	public void CheckIfSomethingIsInsidAban (ref Vector2 deltaMovement) {

		RaycastHit2D raycastBot, raycastRight, raycastLeft, raycastTop;
		if (!State.InverseGravity) {
			TopLeftWithoutskinWidth = _raycastTopLeft + new Vector3 (-_skinWidth / 2, _thinSkinWidth, 0);
			BottomRightWithoutskinWidth = _raycastBottomRight + new Vector3 (_thinSkinWidth, -_skinWidth / 2, 0);
			raycastLeft = Physics2D.Raycast (TopLeftWithoutskinWidth, Vector2.right, _widthWithoutThinSkin, AllMask);
			raycastRight = Physics2D.Raycast (BottomRightWithoutskinWidth, Vector2.left, _widthWithoutThinSkin, AllMask);
			raycastTop = Physics2D.Raycast (BottomRightWithoutskinWidth, Vector2.up, _heightWithoutThinSkin, AllMask);
			raycastBot = Physics2D.Raycast (TopLeftWithoutskinWidth, Vector2.down, _heightWithoutThinSkin, AllMask);
			Debug.DrawRay (TopLeftWithoutskinWidth, Vector3.right * _widthWithoutThinSkin, Color.cyan);
			Debug.DrawRay (BottomRightWithoutskinWidth, Vector3.left * _widthWithoutThinSkin, Color.cyan);
			Debug.DrawRay (BottomRightWithoutskinWidth, Vector3.up * _heightWithoutThinSkin, Color.cyan);
			Debug.DrawRay (TopLeftWithoutskinWidth, Vector3.down * _heightWithoutThinSkin, Color.cyan);
		} else {
			TopLeftWithoutskinWidth = _raycastTopLeft + new Vector3 (-_skinWidth / 2, -_skinWidth / 2, 0);
			BottomRightWithoutskinWidth = _raycastBottomRight + new Vector3 (_thinSkinWidth, _thinSkinWidth, 0);
			raycastLeft = Physics2D.Raycast (TopLeftWithoutskinWidth, Vector2.right, _widthWithoutThinSkin, AllMask);
			raycastRight = Physics2D.Raycast (BottomRightWithoutskinWidth, Vector2.left, _widthWithoutThinSkin, AllMask);
			raycastTop = Physics2D.Raycast (BottomRightWithoutskinWidth, Vector2.down, _heightWithoutThinSkin, AllMask);
			raycastBot = Physics2D.Raycast (TopLeftWithoutskinWidth, Vector2.up, _heightWithoutThinSkin, AllMask);
			Debug.DrawRay (TopLeftWithoutskinWidth, Vector3.right * _widthWithoutThinSkin, Color.cyan);
			Debug.DrawRay (BottomRightWithoutskinWidth, Vector3.left * _widthWithoutThinSkin, Color.cyan);
			Debug.DrawRay (BottomRightWithoutskinWidth, Vector3.down * _heightWithoutThinSkin, Color.cyan);
			Debug.DrawRay (TopLeftWithoutskinWidth, Vector3.up * _heightWithoutThinSkin, Color.cyan);
		}
		// Calculate Direction Two Point; Raycast Point and Platforms previous point
		DirectionOfMovement = Vector3.zero;
		// Recognize wich direction character colliding with platform
		if (raycastLeft) {
			DirectionOfMovement = FromWhereThePlatformComes (raycastLeft.collider.gameObject);
			SideForwardColliding = raycastLeft.collider.gameObject;
		} else if (raycastTop) {
			DirectionOfMovement = FromWhereThePlatformComes (raycastTop.collider.gameObject);
			SideForwardColliding = raycastTop.collider.gameObject;
		} else if (raycastBot) {
			DirectionOfMovement = FromWhereThePlatformComes (raycastBot.collider.gameObject);
			SideForwardColliding = raycastBot.collider.gameObject;
		} else if (raycastRight) {
			DirectionOfMovement = FromWhereThePlatformComes (raycastRight.collider.gameObject);
			SideForwardColliding = raycastRight.collider.gameObject;
		}

		// Moves only for a displacement above 0.0001.
		if (DirectionOfMovement.magnitude > 0.0001) {
			bool top, right;
			top = (DirectionOfMovement.y >= 0) ? true : false;
			right = (DirectionOfMovement.x >= 0) ? true : false;
			float angleInPlatForm = 0.0f;
			float distance = 0.0f;
			Vector3 origin = Vector3.zero;
			RaycastHit2D raycastToMove = new RaycastHit2D();
			// Calculate direction of movement
			if (top) {
				// The push line follows the displacement. If its angle from horizontal is at most
				// the diagonal angle, it starts on the leading side at the matching height;
				// otherwise it starts on the leading top or bottom edge, and it ends at the
				// opposite corner. Example: inner box 1 by 2 and displacement (1,1) give 45° ≤
				// 63°, a start 1 above the bottom-right, and a length of about 1.414.
				if (right) {
					angleInPlatForm = Vector3.Angle (DirectionOfMovement, Vector3.right);
					if (angleInPlatForm <= _angleOfCollider) {
						origin.x = BottomRightWithoutskinWidth.x;
						origin.y = BottomRightWithoutskinWidth.y + _widthWithoutThinSkin * Mathf.Tan (angleInPlatForm * Mathf.Deg2Rad);
					} else {
						origin.x = TopLeftWithoutskinWidth.x + _heightWithoutThinSkin / Mathf.Tan (angleInPlatForm * Mathf.Deg2Rad);
						origin.y = TopLeftWithoutskinWidth.y;
					}
					distance = Vector2.Distance (origin, new Vector3 (TopLeftWithoutskinWidth.x,
						BottomRightWithoutskinWidth.y, 0));
					// Cast back along the displacement; where the line meets the platform shows
					// how deep the platform came in.
					raycastToMove = Physics2D.Raycast (origin, -DirectionOfMovement, distance, AllMask);
					Debug.DrawRay (origin, -DirectionOfMovement * distance / Vector3.Magnitude (DirectionOfMovement), Color.magenta);
				} else {
					angleInPlatForm = Vector3.Angle (DirectionOfMovement, Vector3.left);
					if (angleInPlatForm <= _angleOfCollider) {
						origin.x = TopLeftWithoutskinWidth.x;
						origin.y = BottomRightWithoutskinWidth.y + _widthWithoutThinSkin * Mathf.Tan (angleInPlatForm * Mathf.Deg2Rad);
					} else {
						origin.x = BottomRightWithoutskinWidth.x - _heightWithoutThinSkin / Mathf.Tan (angleInPlatForm * Mathf.Deg2Rad);
						origin.y = TopLeftWithoutskinWidth.y;
					}
					distance = Vector2.Distance (origin, BottomRightWithoutskinWidth);
					raycastToMove = Physics2D.Raycast (origin, -DirectionOfMovement, distance, AllMask);
					Debug.DrawRay (origin, -DirectionOfMovement * distance / Vector3.Magnitude (DirectionOfMovement), Color.magenta);
				}
			} else {
				if (right) {
					angleInPlatForm = Vector3.Angle (DirectionOfMovement, Vector3.right);
					if (angleInPlatForm <= _angleOfCollider) {
						origin.x = BottomRightWithoutskinWidth.x;
						origin.y = TopLeftWithoutskinWidth.y - _widthWithoutThinSkin * Mathf.Tan (angleInPlatForm * Mathf.Deg2Rad);
					} else {
						origin.x = TopLeftWithoutskinWidth.x + _heightWithoutThinSkin / Mathf.Tan (angleInPlatForm * Mathf.Deg2Rad);
						origin.y = BottomRightWithoutskinWidth.y;
					}
					distance = Vector2.Distance (origin, TopLeftWithoutskinWidth);
					raycastToMove = Physics2D.Raycast (origin, -DirectionOfMovement, distance, AllMask);
					Debug.DrawRay (origin, -DirectionOfMovement * distance / Vector3.Magnitude (DirectionOfMovement), Color.magenta);
				} else {
					angleInPlatForm = Vector3.Angle (DirectionOfMovement, Vector3.left);
					if (angleInPlatForm <= _angleOfCollider) {
						origin.x = TopLeftWithoutskinWidth.x;
						origin.y = TopLeftWithoutskinWidth.y - _widthWithoutThinSkin * Mathf.Tan (angleInPlatForm * Mathf.Deg2Rad);
					} else {
						origin.x = BottomRightWithoutskinWidth.x - _heightWithoutThinSkin / Mathf.Tan (angleInPlatForm * Mathf.Deg2Rad);
						origin.y = BottomRightWithoutskinWidth.y;
					}
					distance = Vector2.Distance (origin, new Vector3 (BottomRightWithoutskinWidth.x, TopLeftWithoutskinWidth.y, 0));
					raycastToMove = Physics2D.Raycast (origin, -DirectionOfMovement, distance, AllMask);
					Debug.DrawRay (origin, -DirectionOfMovement * distance / Vector3.Magnitude (DirectionOfMovement), Color.magenta);
				}
			}
			float fraction = 0f;
			if (raycastToMove && raycastToMove.distance > 0) {
				// Overlap depth along the line: its length minus the free distance.
				fraction = distance - raycastToMove.distance;

				if (float.IsNaN ((DirectionOfMovement * fraction / Vector3.Magnitude (DirectionOfMovement)).magnitude)) {
					Debug.Break ();
					Debug.Log ("float.NaN");
				}
				// On a walkable surface, push along the displacement; on a steeper one, push by
				// the displacement's component along the surface normal.
				if (Vector2.Angle (raycastToMove.normal, Vector2.up) <= SlopeLimitAngle) {
					Vector3 translation = DirectionOfMovement * fraction / Vector3.Magnitude (DirectionOfMovement);
					_transform.Translate (translation);
				} else {
					// Change Direction To Platform normal;
					// Calculate what is normal of collision and direction by projection
					Vector3 translation = (raycastToMove.normal * Vector3.Dot (DirectionOfMovement, raycastToMove.normal) * fraction / Vector3.Magnitude (DirectionOfMovement));
					_transform.Translate (translation);
				}

			} else {
				// No usable hit on the push line, so decide from which probes hit instead. The
				// argument order places each ray in the parameter named for the edge it runs
				// along.
				InterferenceAmountCalc (raycastRight, raycastTop, raycastBot, raycastLeft);
			}
		}
		// Rebuilds the world origins and probe corners from the pushed position.
		CalculateRayOrigins ();
		//--------- Calculate this again for side View 
		if (!State.InverseGravity) {
			TopLeftWithoutskinWidth = _raycastTopLeft + new Vector3 (-_skinWidth / 2, _thinSkinWidth, 0);
			BottomRightWithoutskinWidth = _raycastBottomRight + new Vector3 (_thinSkinWidth, -_skinWidth / 2, 0);
			raycastLeft = Physics2D.Raycast (TopLeftWithoutskinWidth, Vector2.right, _widthWithoutThinSkin, AllMask);
			raycastRight = Physics2D.Raycast (BottomRightWithoutskinWidth, Vector2.left, _widthWithoutThinSkin, AllMask);
			raycastTop = Physics2D.Raycast (BottomRightWithoutskinWidth, Vector2.up, _heightWithoutThinSkin, AllMask);
			raycastBot = Physics2D.Raycast (TopLeftWithoutskinWidth, Vector2.down, _heightWithoutThinSkin, AllMask);
		} else {
			TopLeftWithoutskinWidth = _raycastTopLeft + new Vector3 (-_skinWidth / 2, -_skinWidth / 2, 0);
			BottomRightWithoutskinWidth = _raycastBottomRight + new Vector3 (_thinSkinWidth, _thinSkinWidth, 0);
			raycastLeft = Physics2D.Raycast (TopLeftWithoutskinWidth, Vector2.right, _widthWithoutThinSkin, AllMask);
			raycastRight = Physics2D.Raycast (BottomRightWithoutskinWidth, Vector2.left, _widthWithoutThinSkin, AllMask);
			raycastTop = Physics2D.Raycast (BottomRightWithoutskinWidth, Vector2.down, _heightWithoutThinSkin, AllMask);
			raycastBot = Physics2D.Raycast (TopLeftWithoutskinWidth, Vector2.up, _heightWithoutThinSkin, AllMask);
		}
		Debug.DrawRay (TopLeftWithoutskinWidth, Vector3.right * _widthWithoutThinSkin, Color.yellow);
		Debug.DrawRay (BottomRightWithoutskinWidth, Vector3.left * _widthWithoutThinSkin, Color.yellow);
		if (!State.InverseGravity) {
			Debug.DrawRay (BottomRightWithoutskinWidth, Vector3.up * _heightWithoutThinSkin, Color.yellow);
			Debug.DrawRay (TopLeftWithoutskinWidth, Vector3.down * _heightWithoutThinSkin, Color.yellow);
		} else {
			Debug.DrawRay (BottomRightWithoutskinWidth, Vector3.down * _heightWithoutThinSkin, Color.yellow);
			Debug.DrawRay (TopLeftWithoutskinWidth, Vector3.up * _heightWithoutThinSkin, Color.yellow);
		}
	}

	/// <summary>
	/// Returns how far the platform moved at the character's position since its shadow was last
	/// updated. The position is put into the platform's current local space, mapped through the
	/// shadow to last frame's world point, and subtracted, so rotation counts too. Example: a move
	/// of (0.1,0) without turning gives (0.1,0,0). The object has to be a dictionary key.
	/// </summary>
	public Vector3 FromWhereThePlatformComes (GameObject CollidingInsidePlatform) {
		Vector3 point = CollidingInsidePlatform.transform.InverseTransformPoint (_transform.position);
		Vector3 firstPosInWorldSpace = _dictionaryOfPlatforms[CollidingInsidePlatform].TransformPoint (point);
		return new Vector3 (-firstPosInWorldSpace.x + _transform.position.x,
			-firstPosInWorldSpace.y + _transform.position.y, 0);
	}

	/// <summary>
	/// Does the same for any world point instead of the character's position.
	/// </summary>
	public Vector3 FromWhereThePlatformComes (GameObject CollidingInsidePlatform, Vector3 point) {
		Vector3 localPoint = CollidingInsidePlatform.transform.InverseTransformPoint (point);
		Vector3 previousPoint = _dictionaryOfPlatforms[CollidingInsidePlatform].TransformPoint (localPoint);
		return new Vector3 (-previousPoint.x + point.x,
			-previousPoint.y + point.y, 0);
	}

	/// <summary>
	/// Only draws the probe outline in the editor; it changes no state.
	/// </summary>
	public void FinalCheckForNotInSthFromLatFram (bool inverseGravity) {
		float incX = _width - _skinWidth;
		float incY = _height - _skinWidth;
		Vector3 tempBoundsRight, tempBoundsLeft;
		if (!inverseGravity) {
			tempBoundsLeft = _raycastTopLeft + new Vector3 (-_skinWidth / 2, _thinSkinWidth, 0);
			tempBoundsRight = _raycastBottomRight + new Vector3 (_thinSkinWidth, -_skinWidth / 2, 0);
			Debug.DrawRay (tempBoundsLeft, Vector3.right * incX, Color.black);
			Debug.DrawRay (tempBoundsRight, Vector3.left * incX, Color.black);
			Debug.DrawRay (tempBoundsRight, Vector3.up * incY, Color.black);
			Debug.DrawRay (tempBoundsLeft, Vector3.down * incY, Color.black);
		} else {
			tempBoundsLeft = _raycastTopLeft + new Vector3 (-_skinWidth / 2, -_skinWidth / 2, 0);
			tempBoundsRight = _raycastBottomRight + new Vector3 (_thinSkinWidth, _thinSkinWidth, 0);
			Debug.DrawRay (tempBoundsLeft, Vector3.right * incX, Color.black);
			Debug.DrawRay (tempBoundsRight, Vector3.left * incX, Color.black);
			Debug.DrawRay (tempBoundsRight, Vector3.down * incY, Color.black);
			Debug.DrawRay (tempBoundsLeft, Vector3.up * incY, Color.black);
		}

	}

	/// <summary>
	/// Saves the character's position in world space and in the local space of StandingOn and
	/// SideForwardColliding for the next HandlePlatforms; call it after the collision pass has set
	/// them.
	/// </summary>
	public void SetStandingOnAndSideForwardCollidedObjects () {
		if (StandingOn != null) {
			_activeGlobalPlatformPoint = _transform.position;
			_activeLocalPlatformPoint = StandingOn.transform.InverseTransformPoint (_transform.position);
			if (_lastStandingOn != StandingOn) {
				_lastStandingOn = StandingOn;
			}
		} else if (_lastStandingOn != null) {
			_lastStandingOn = null;
		}
		if (SideForwardColliding != null) {
			_activeGlobalPlatformPointForSide = _transform.position;
			_activeLocalPlatformPointForSide = SideForwardColliding.transform.InverseTransformPoint (_transform.position);
			if (_lastSideForwardColliding != SideForwardColliding) {
				_lastSideForwardColliding = SideForwardColliding;
			}
		} else if (_lastSideForwardColliding != null) {
			_lastSideForwardColliding = null;
		}
	}

	// While we have Moving Platforms we should always Apdate their position.
	public void UpdatePlatformsPositions () {
		// Run this after the overlap check each frame: it copies the current pose into the
		// shadows, after which FromWhereThePlatformComes returns zero until the platforms move
		// again.
		for (int i = 0; i < _dictionaryOfPlatforms.Count; i++) {
			_dictionaryOfPlatforms[_arrayOfPlatforms[i]].position = _arrayOfPlatforms[i].transform.position;
			_dictionaryOfPlatforms[_arrayOfPlatforms[i]].eulerAngles = _arrayOfPlatforms[i].transform.eulerAngles;
			_dictionaryOfPlatforms[_arrayOfPlatforms[i]].localScale = _arrayOfPlatforms[i].transform.localScale;
		}
	}

	/// <summary>
	/// Falling needs 0.1 s without ground. The first frame with no ground within 1 unit of the
	/// leading corner starts a timer, and Falling is set once the timer is older than 0.1 s. Any of
	/// the listed states ends the fall instead.
	/// </summary>
	public void ChechForFall () {
		if (!State.IsswipingDown && !State.IsSwipingup && !State.IsCollidingBelow && !State.IsMovingDownSlope && !State.Dashing
			&& !State.OnTheAirAfterDash && !State.IsRollingWhenGoUpSople) {
			if (State.Fallingstarted && Time.time - _fallingStartTime > 0.1f) {
				State.Falling_UpdateStates ();
			} else if (!State.Fallingstarted) {
				bool movingRightSide = State.NormalizedHorizontalSpeed > 0 ? true : false;
				Vector2 direction = Vector2.down;
				if (!State.InverseGravity) {
					direction = Vector2.down;
				} else {
					direction = Vector2.up;
				}
				Vector3 origin = movingRightSide ? _raycastBottomRight : _raycastBottomLeft;
				RaycastHit2D raycastBottom;

				raycastBottom = Physics2D.Raycast (origin, direction, 1f, AllMask);
				Debug.DrawRay (origin, direction * 1f, Color.black);
				if (!raycastBottom) {
					State.Fallingstarted_UpdateStates ();
					_fallingStartTime = Time.time;
					// A frame without ground has no slope.
					CollisionSlopeAngle = 0;
				}
			}
		} else {
			State.FallingEnded_UpdateStates ();
		}
	}

	/// <summary>
	/// Chooses a corner case from which probes hit: right side with bottom (or without top), right
	/// with top, then the same two cases for the left. The hits go to TranslationCalc along with
	/// fallback origins; if neither side hit, the whole displacement is applied.
	/// </summary>
	private void InterferenceAmountCalc (RaycastHit2D raycastBottom, RaycastHit2D raycastRight,
		RaycastHit2D raycastLeft, RaycastHit2D raycastTop) {
		TopRightWithoutskinWidth = new Vector3 (BottomRightWithoutskinWidth.x, TopLeftWithoutskinWidth.y, 0);
		BottomLeftWithoutskinWidth = new Vector3 (TopLeftWithoutskinWidth.x, BottomRightWithoutskinWidth.y, 0);

		if (raycastRight && (raycastBottom || !raycastTop)) {
			TranslationCalc (true, true, raycastRight, TopRightWithoutskinWidth, Vector2.down, _heightWithoutThinSkin,
				raycastBottom, BottomLeftWithoutskinWidth, Vector2.right, _widthWithoutThinSkin);
		}
		else if (raycastRight && raycastTop) {
			TranslationCalc (true, false, raycastRight, TopRightWithoutskinWidth, Vector2.down, _heightWithoutThinSkin,
				raycastTop, TopRightWithoutskinWidth, Vector2.left, _widthWithoutThinSkin);
		}
		else if (raycastLeft && (raycastBottom || !raycastTop)) {
			TranslationCalc (false, true, raycastLeft, BottomLeftWithoutskinWidth, Vector2.up, _heightWithoutThinSkin,
				raycastBottom, BottomLeftWithoutskinWidth, Vector2.right, _widthWithoutThinSkin);
		}
		else if (raycastLeft && raycastTop) {
			TranslationCalc (false, false, raycastLeft, BottomLeftWithoutskinWidth, Vector2.up, _heightWithoutThinSkin,
				raycastTop, TopRightWithoutskinWidth, Vector2.left, _widthWithoutThinSkin);
		}
		else {
			if (float.IsNaN (DirectionOfMovement.magnitude)) {
				Debug.Break ();
				Debug.Log ("float.NaN");
			}
			_transform.Translate (DirectionOfMovement);
		}
	}

	/// <summary>
	/// Takes the collision normal from the first probe or the second, or re-casts from the fallback
	/// origins; if nothing gives a non-zero hit, it uses (1,1) and pauses the editor. A line is
	/// then built across the box from the normal's angle and cast along −normal. A hit with an
	/// angle under 90° pushes along the normal by the overlap depth; otherwise the whole
	/// displacement is applied.
	/// </summary>
	private void TranslationCalc (bool Right, bool bottom,
		RaycastHit2D firstRaycast, Vector3 firstOriginPrime, Vector2 firstDirPrime, float firstDisPrime,
		RaycastHit2D secondRaycast, Vector3 secondOriginPrime, Vector2 secondDirPrime, float secondDisPrime) {
		float angle = 0f;
		float distance = 0f;
		Vector3 origin = Vector3.zero;
		RaycastHit2D raycast = new RaycastHit2D ();
		Vector2 normal;
		if (firstRaycast.distance != 0) {
			normal = firstRaycast.normal;
			Debug.DrawRay (firstOriginPrime, firstDirPrime * firstDisPrime, Color.cyan);
		} else if (secondRaycast.distance != 0) {
			normal = secondRaycast.normal;
		} else {
			RaycastHit2D firstCheck = Physics2D.Raycast (firstOriginPrime, firstDirPrime, firstDisPrime, AllMask);
			Debug.DrawRay (firstOriginPrime, firstDirPrime * firstDisPrime, Color.cyan);
			if (firstCheck && firstCheck.distance != 0) {
				normal = firstCheck.normal;
			} else {
				RaycastHit2D secondCheck = Physics2D.Raycast (secondOriginPrime, secondDirPrime, secondDisPrime, AllMask);
				Debug.DrawRay (secondOriginPrime, secondDirPrime * secondDisPrime, Color.cyan);
				if (secondCheck && secondCheck.distance != 0) {
					normal = secondCheck.normal;
				} else {
					normal = Vector2.one;
					Debug.Log ("here in second prime but is zero ");
					Debug.Break ();
				}
			}
		}
		if (Right) {
			angle = Vector3.Angle (normal, Vector3.left); // we send Angle of Collision, normal proxy
			if (angle <= _angleOfCollider) {
				origin.x = TopLeftWithoutskinWidth.x;
				if (bottom) {
					origin.y = BottomRightWithoutskinWidth.y + _widthWithoutThinSkin * Mathf.Tan (angle * Mathf.Deg2Rad);
				} else {
					origin.y = TopLeftWithoutskinWidth.y - _widthWithoutThinSkin * Mathf.Tan (angle * Mathf.Deg2Rad);
				}
			} else {
				origin.x = BottomRightWithoutskinWidth.x - _heightWithoutThinSkin / Mathf.Tan (angle * Mathf.Deg2Rad);
				if (bottom) {
					origin.y = TopRightWithoutskinWidth.y;
				} else {
					origin.y = BottomRightWithoutskinWidth.y;
				}
			}
			distance = Vector2.Distance (origin, bottom ? BottomRightWithoutskinWidth : TopRightWithoutskinWidth);
		} else {
			angle = Vector3.Angle (normal, Vector3.right); // we send Angle of Collision, normal proxy
			if (angle <= _angleOfCollider) {
				origin.x = BottomRightWithoutskinWidth.x;
				if (bottom) {
					origin.y = BottomRightWithoutskinWidth.y + _widthWithoutThinSkin * Mathf.Tan (angle * Mathf.Deg2Rad);
				} else {
					origin.y = TopLeftWithoutskinWidth.y - _widthWithoutThinSkin * Mathf.Tan (angle * Mathf.Deg2Rad);
				}
			} else {
				origin.x = TopLeftWithoutskinWidth.x + _heightWithoutThinSkin / Mathf.Tan (angle * Mathf.Deg2Rad);
				if (bottom) {
					origin.y = TopLeftWithoutskinWidth.y;
				} else {
					origin.y = BottomRightWithoutskinWidth.y;
				}
			}
			distance = Vector2.Distance (origin, bottom ? BottomLeftWithoutskinWidth : TopLeftWithoutskinWidth);
		}
		raycast = Physics2D.Raycast (origin, -normal, distance, AllMask);
		Debug.DrawRay (origin, -normal * distance / Vector3.Magnitude (normal), Color.red);
		if (raycast && angle < 90) {
			float fraction = distance - raycast.distance;
			if (float.IsNaN ((normal * fraction / Vector3.Magnitude (normal)).magnitude)) {
				Debug.Log ("float.NaN");
				Debug.Break ();
			}
			Vector3 translation = (normal * fraction / Vector3.Magnitude (normal));
			_transform.Translate (translation);
		} else {
			_transform.Translate (DirectionOfMovement);
		}
	}
}
