/*
 * Drives one bunny in play. Each frame, Update gets fire and jump intent from the shared
 * InputController for a Local bunny, or from BunnyAIController for an NPC. It then drops or
 * detonates bombs and prunes bombs whose game objects are inactive. FixedUpdate turns axis input
 * or AI velocity into one step of displacement, either tile to tile along the GroundTile grid or
 * freely; it also sets facing and jump, then translates the transform. Power-ups change speed,
 * bomb limits and abilities until Reboot restores the defaults, and Start caches every
 * collaborator the other methods use.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
[RequireComponent (typeof (BunnyStatusController))]
[RequireComponent (typeof (BunnyMatController))]
public class BunnyController : MonoBehaviour {

	/// <summary>
	/// Bomb limit that Reboot restores and that the DeincrementBombs power-up never goes below.
	/// </summary>
	public const int INITIAL_MAX_BOMBS_DROPPED = 1;

	public float easterEggBombDelay = 2.0f;
	public AudioClip jumpSfxAudioClip;
	public float speed = 3.0f;
	public float rotateSpeed = 10.0f;
	public float jumpSpeed = 10.0f;
	public BunnyMode bunnyMode = BunnyMode.Local;
	public BunnyLocalPlayerMoveStyle bunnyMoveStyle = BunnyLocalPlayerMoveStyle.FreeStyle;
	public bool allowToDropOffEdge;

	/// <summary>
	/// Speed captured in Start; Reboot restores it, and the speed power-ups clamp against multiples
	/// of it.
	/// </summary>
	private float							_orgSpeed = 3.0f;
	private bool							_jumpEnabled = false;
	private bool							_dedonateEnabled = false;
	private bool							_eggxploderEnabled = false;
	private bool							_ghostEnabled = false;
	/// <summary>
	/// Position before the last translate, so GetVelocity is the displacement of one physics step,
	/// not units per second.
	/// </summary>
	private Vector3							_previousPosition = Vector3.zero;
	private Vector3							moveDirection = Vector3.zero;
	private Vector3							moveVelocity = Vector3.zero;
	/// <summary>
	/// Yaw in degrees the bunny turns toward, set to 0, 90, 180 or 270 from the dominant move
	/// direction.
	/// </summary>
	private float							targetYRotation;
	/// <summary>
	/// Tile centre a Fixed-style Local bunny walks to; only its x and z parts steer movement.
	/// </summary>
	private Vector3							targetPosition = Vector3.zero;
	/// <summary>
	/// Set by OnCollisionEnter on hitting something below and cleared on jump; jumping and dropping
	/// bombs both need it.
	/// </summary>
	private bool							grounded = false;
	private bool							isControllable = true;

	#region DropBomb
	public EasterEggBomb easterEggBombPrefab;
	public float easterEggBombReleaseRate = 0.5f;
	private float _bombDroppedTimestamp = 0;
	/// <summary>
	/// Maximum number of live bombs, which CanDropBomb compares with the count in _bombsDropped.
	/// </summary>
	public int _bombsDroppedMax = INITIAL_MAX_BOMBS_DROPPED;
	/// <summary>
	/// Bombs this bunny has placed and not yet pruned, created lazily on the first drop.
	/// </summary>
	private Array _bombsDropped;
	#endregion

	/// <summary>
	/// Per-frame intents written in Update; fire is acted on at once, while jump is read later by
	/// FixedUpdate.
	/// </summary>
	private bool							_isFire1Down = false;
	private bool							_isFire2Down = false;
	private bool							_isJumpDown = false;
	private LayerMask						_layerMaskForGroundEntities;
	private	BunnyStatusController			_statusController;
	private BunnyAIController				_aiController;
	private BunnyAnimController 			_animController;
	private BunnyMatController 				_matController;
	private CharacterController 			_characterController;
	private Transform						_transform;
	private InputController 				_inputController;
	private GameController 					_gameController;
	private Renderer 						_renderer;
	private FollowCamera 					_cameraController;




	/// <summary>
	/// Caches the transform in Awake so it is ready before any Start runs.
	/// </summary>
	public void Awake() {
		_transform = transform;
	}

	// Use this for initialization
	public void Start() {
		// Looks up collaborators once, then registers with GameController; the AI controller is
		// switched off for every mode but NPC.
		_characterController	= _transform.GetComponent (typeof (CharacterController)) as CharacterController;
		_inputController		= FindObjectOfType (typeof (InputController)) as InputController;
		_gameController			= GameController.SharedGameController ();
		_renderer				= GetComponentInChildren (typeof (Renderer)) as Renderer;
		_statusController		= _transform.GetComponent (typeof (BunnyStatusController)) as BunnyStatusController;
		_aiController			= _transform.GetComponent (typeof (BunnyAIController)) as BunnyAIController;
		_animController			= _transform.GetComponent (typeof (BunnyAnimController)) as BunnyAnimController;
		_matController			= _transform.GetComponent (typeof (BunnyMatController)) as BunnyMatController;
		_cameraController		= Camera.main.GetComponent (typeof (FollowCamera)) as FollowCamera;

		// Keeps the facing the scene placed it with, so FixedUpdate does not rotate it before
		// there is movement.
		targetYRotation = _transform.eulerAngles.y;
		_layerMaskForGroundEntities = GameController.SharedGameController ().GetGroundLayer ();
		_orgSpeed = speed;

		_gameController.RegisterBunny (this);

		if (bunnyMode != BunnyMode.NPC) {
			_aiController.enabled = false;
		}
	}

	public bool IsAlive() {
		return _statusController.IsAlive ();
	}

	/// <summary>
	/// Stops motion and sets off every bomb still held when the bunny dies.
	/// </summary>
	public void OnDie() {
		moveVelocity = Vector3.zero;
		DetonateDroppedBombs ();
	}

	/// <summary>
	/// Returns the bunny to its starting state: held bombs go off first, then the game object is
	/// reactivated and power-up effects are undone.
	/// </summary>
	public void Reboot() {
		DetonateDroppedBombs ();
		EnableBunny ();

		moveDirection = Vector3.zero;
		moveVelocity = Vector3.zero;
		_previousPosition = _transform.position;
		targetYRotation = 0;

		speed = _orgSpeed;
		_bombsDroppedMax = INITIAL_MAX_BOMBS_DROPPED;
		SetJumpEnabled(false);
		_dedonateEnabled = false;
		_eggxploderEnabled = false;
		SetGhostEnabled (false);
		(GetComponent (typeof (Collider)) as Collider).isTrigger = false;

		// Only a Local bunny syncs the on-screen buttons to the reset flags.
		if(bunnyMode == BunnyMode.Local) {
			_inputController.SetJumpButtonEnabled(_jumpEnabled);
			_inputController.SetFire2ButtonEnabled(_dedonateEnabled);
		}
	}

	/// <summary>
	/// Teleports the bunny; targetPosition is reset to the new spot so a Fixed-style bunny does not
	/// walk back to its old target.
	/// </summary>
	public void SetPositionAndOrientation(Vector3 position, Quaternion rotation) {
		if (bunnyMode == BunnyMode.NPC && _aiController != null) {
			_aiController.Reboot ();
		}

		moveVelocity = Vector3.zero;
		targetYRotation = 0;
		rigidbody.velocity = Vector3.zero;
		_previousPosition = position;
		transform.position = position;
		transform.rotation = rotation;
		targetPosition = transform.position;
	}


	/// <summary>
	/// Button state is cleared each frame and refreshed only while controllable, so a dead bunny or
	/// a stopped game drops no bombs and does not jump.
	/// </summary>
	public void Update() {
		if (IsControllable ()) {
			_isFire1Down = false;
			_isFire2Down = false;
			_isJumpDown = false;

			if(bunnyMode == BunnyMode.NPC) {
				_aiController.Think ();
			}

			if(bunnyMode == BunnyMode.Local) {
				// Jump is read as held, while Fire1 and Fire2 count only on the frame they are
				// pressed.
				_isJumpDown	= _inputController.GetButton("Jump");
				_isFire1Down = _inputController.GetButtonDown("Fire1");
				_isFire2Down = _inputController.GetButtonDown("Fire2");
			} else if(bunnyMode == BunnyMode.NPC) {
				_isFire1Down = _aiController.IsDroppingBomb();
			}

			if(_isFire1Down) {
				DropBomb ();
			} 
			// Fire2 detonates only after the EggsPloder power-up has set _dedonateEnabled.
			if (_isFire2Down && _dedonateEnabled) {
				DetonateDroppedBombs ();
			}
		}
		// Pruning runs even when the bunny is not controllable, so bombs that go inactive after
		// death still leave the list.
		RemoveDetonatedBombs ();
	}

	/// <summary>
	/// Turns intent into one physics step of movement. For a Local bunny, horizontal velocity is
	/// zeroed each step so it stops when input stops, while the y part carries over until a
	/// collision clears it.
	/// </summary>
	public void FixedUpdate() {
		if (!IsControllable ())  return;

		moveVelocity.x = 0;
		moveVelocity.z = 0;

		float newHorizontal = 0;
		float newVertical = 0;
		if (bunnyMode == BunnyMode.Local) {
			if(bunnyMoveStyle == BunnyLocalPlayerMoveStyle.Fixed) {
				// New grid input is taken only within 0.2 units of the target on both axes, or
				// when the CharacterController reports no horizontal motion, so a step in progress
				// finishes first.
				Vector3 requiredTargetMove = targetPosition - _transform.position;
				requiredTargetMove.y = 0;
				if((Mathf.Abs (requiredTargetMove.x) < 0.2f &&
					Mathf.Abs (requiredTargetMove.z) < 0.2f) || 
					(_characterController.velocity.x == 0 && _characterController.velocity.z == 0)) {
					newHorizontal = _inputController.GetAxis("Horizontal");
					newVertical = _inputController.GetAxis("Vertical");
					// Keeps only the dominant axis, so moves are never diagonal: H 0.7 with V 0.2
					// keeps H only, and equal magnitudes, including both zero, give no move.
					if(Mathf.Abs (newHorizontal) == Mathf.Abs (newVertical)) {
						newVertical = 0;
						newHorizontal = 0;
					} else if(Mathf.Abs (newHorizontal) > Mathf.Abs (newVertical)) {
						newVertical = 0;
					} else if(Mathf.Abs (newVertical) > Mathf.Abs (newHorizontal)) {
						newHorizontal = 0;
					}

					if(newVertical != 0 || newHorizontal != 0) {
						// Sets the neighbour tile in the input direction as the new target, at the
						// current height. With no neighbour, allowToDropOffEdge shifts the target
						// one tile size past the edge; otherwise the target stays.
						GroundTile groundTileBelow = GetGroundTileBelow();
						if(groundTileBelow != null) {
							if(newVertical > 0) {
								if(groundTileBelow.GetTopNeighbor () != null) {
									targetPosition = groundTileBelow.GetTopNeighbor().transform.position;
									targetPosition.y = _transform.position.y;
								} else if(allowToDropOffEdge) {
									targetPosition.z = 
										targetPosition.z + groundTileBelow.GetSize ().z;
								}
							} else if(newVertical < 0) {
								if(groundTileBelow.GetBottomNeighbor() != null) {
									targetPosition = groundTileBelow.GetBottomNeighbor().transform.position;
									targetPosition.y = _transform.position.y;
								} else if(allowToDropOffEdge) {
									targetPosition.z = 
										targetPosition.z - groundTileBelow.GetSize ().z;
								}
							} else if(newHorizontal > 0) {
								if(groundTileBelow.GetRightNeighbor() != null) {
									targetPosition = groundTileBelow.GetRightNeighbor().transform.position;
									targetPosition.y = _transform.position.y;
								} else if(allowToDropOffEdge) {
									targetPosition.x = 
										targetPosition.x + groundTileBelow.GetSize ().x;
								}
							} else if(newHorizontal < 0) {
								if(groundTileBelow.GetLeftNeighbor() != null) {
									targetPosition = groundTileBelow.GetLeftNeighbor().transform.position;
									targetPosition.y = _transform.position.y;
								} else if(allowToDropOffEdge) {
									targetPosition.x = 
										targetPosition.x - groundTileBelow.GetSize ().x;			
								}
							}
							// Direction is stored only when a tile was found below, and it sets
							// the facing further down.
							moveDirection.x = newHorizontal;
							moveDirection.z = newVertical;
						}
					}
				}


				// Moves each axis toward the target at speed per second, clamped so it never
				// overshoots: at speed 3 and a 0.02 s step it moves 0.06, but with 0.04 left it
				// moves exactly 0.04.
				requiredTargetMove = targetPosition - _transform.position;
				requiredTargetMove.y = 0;
				if(Mathf.Abs (requiredTargetMove.x) != 0 || Mathf.Abs (requiredTargetMove.z) != 0) {
					if(_transform.position.x < targetPosition.x) {
						moveVelocity.x = speed * Time.deltaTime;
						if(moveVelocity.x + _transform.position.x > targetPosition.x) {
							moveVelocity.x = targetPosition.x - _transform.position.x;
						}
					} else if(_transform.position.x > targetPosition.x) {
						moveVelocity.x = -speed * Time.deltaTime;
						if(moveVelocity.x + _transform.position.x < targetPosition.x) {
							moveVelocity.x = -(_transform.position.x - targetPosition.x);
						}
				} else {
					moveVelocity.x = 0;
				}

					if(_transform.position.z < targetPosition.z) {
						moveVelocity.z = speed * Time.deltaTime;
						if(moveVelocity.z + _transform.position.z > targetPosition.z) {
							moveVelocity.z = targetPosition.z - _transform.position.z;
						}
					} else if(_transform.position.z > targetPosition.z) {
						moveVelocity.z = -speed * Time.deltaTime;
						if(moveVelocity.z + _transform.position.z < targetPosition.z) {
							moveVelocity.z = -(transform.position.z - targetPosition.z);
						}
					} else {
						moveVelocity.z = 0;
					}
				}
			} else if(bunnyMoveStyle == BunnyLocalPlayerMoveStyle.FreeStyle) {
				// Uses the same dominant-axis filter; with no input, moveDirection keeps its last
				// value, so the facing holds.
				newHorizontal = _inputController.GetAxis("Horizontal");
				newVertical = _inputController.GetAxis("Vertical");
				if(Mathf.Abs (newHorizontal) == Mathf.Abs (newVertical)) {
					newVertical = 0;
					newHorizontal = 0;
				} else if(Mathf.Abs (newHorizontal) > Mathf.Abs (newVertical)) {
					newVertical = 0;
				} else if(Mathf.Abs (newVertical) > Mathf.Abs (newHorizontal)) {
					newHorizontal = 0;
				}

				if(newHorizontal != 0 || newVertical != 0) {
					moveDirection.x = newHorizontal;
					moveDirection.z = newVertical;
					moveVelocity.x = moveDirection.x * speed * Time.deltaTime;
					moveVelocity.z = moveDirection.z * speed * Time.deltaTime;
				}
			}
		} else if(bunnyMode == BunnyMode.NPC) {
			// An NPC takes its whole velocity, including y, and its direction from the AI each
			// step.
			moveVelocity = _aiController.GetVelocity(speed);
			moveDirection = _aiController.GetDirection();
		}

		// Get character's rotation direction
		if (moveDirection.x < 0) {
			targetYRotation = 270;
		} else if (moveDirection.x > 0) {
			targetYRotation = 90;
		} else if (moveDirection.z > 0) {
			targetYRotation = 0;
		} else if (moveDirection.z < 0) {
			targetYRotation = 180;
		}

		// Jump needs the held button, the Jump power-up and ground contact; the upward push stays
		// in moveVelocity.y until the next collision zeroes it.
		if (_isJumpDown && _jumpEnabled && grounded) {
			if(GameController.SharedGameController().IsSFXOn() && jumpSfxAudioClip != null) {
				AudioSource.PlayClipAtPoint(jumpSfxAudioClip, transform.position, 1);
			}
			moveVelocity.y = jumpSpeed * Time.deltaTime;
			grounded = false;
		}

		// Eases the yaw toward the target and snaps it to the target once the difference is under
		// 0.1 degrees.
		if (targetYRotation != _transform.eulerAngles.y) {
			float angle = Mathf.LerpAngle (_transform.eulerAngles.y, targetYRotation, rotateSpeed * Time.deltaTime);
			Vector3 eulerAngles = _transform.eulerAngles;
			eulerAngles.y = angle;
			_transform.eulerAngles = eulerAngles;
			if(Mathf.Abs (targetYRotation - _transform.eulerAngles.y) < 0.1f) {
				angle = targetYRotation;
				eulerAngles = _transform.eulerAngles;
				eulerAngles.y = angle;
				_transform.eulerAngles = eulerAngles;
			}
		}


		// Recorded just before the translate, so GetVelocity measures this step's displacement.
		_previousPosition = _transform.position;

		_transform.Translate (moveVelocity, Space.World);

		// Only the local bunny drives the follow camera, and only after it has moved.
		if (bunnyMode == BunnyMode.Local) {
			if(_cameraController != null) {
				_cameraController.UpdateCamera();
			}
		}
	}


	/// <summary>
	/// All three must hold: not locked, alive per BunnyStatusController, and the game in Playing.
	/// </summary>
	public bool IsControllable() {
		return isControllable && _statusController.IsAlive () && _gameController.GetState () == GameState.Playing;
	}


	public Vector3 GetVelocity() {
		return (_transform.position - _previousPosition);
	}

	/// <summary>
	/// Counts as moving when the last step shifted more than 0.05 units on x or z; vertical motion
	/// is ignored.
	/// </summary>
	public bool IsMoving() {
		Vector3 velocity = GetVelocity ();
		return Mathf.Abs (velocity.x) > 0.05f || Mathf.Abs (velocity.z) > 0.05f;
	}

	public bool IsGrounded() {
		return grounded;
	}

	public BunnyMatController GetMatController() {
		return _matController;
	}

	/// <summary>
	/// Any collision cancels vertical motion; the bunny counts as grounded only when the other
	/// object's centre lies below its own, judged by the sign of the normalised offset's y.
	/// </summary>
	public void OnCollisionEnter(Collision collision) {
		Vector3 projection = collision.transform.position - _transform.position;
		moveVelocity.y = 0;
		projection.Normalize ();
		if (projection.y < 0) {
			grounded = true;
		}
	}

	/// <summary>
	/// SpeedUp multiplies speed by 1.5, capped at three times the original, so from 3 it goes 4.5,
	/// 6.75, then 9. SlowDown multiplies by 0.75 with a floor of 0.5625 times the original, so from
	/// 3 it stops at 1.6875 after two pickups.
	/// </summary>
	public void onPoweredUp(PowerUpType powerupType) {
		switch(powerupType) {
		case PowerUpType.SwitchPositions:
			_gameController.SwitchPositions(this);
			return;
		case PowerUpType.Eggxploder:
			_eggxploderEnabled = true;
			return;
		case PowerUpType.IncrementBombs:
			_bombsDroppedMax = _bombsDroppedMax + 1;
			return;
		// Never lowers the limit below the initial one bomb.
		case PowerUpType.DeincrementBombs:
			_bombsDroppedMax = _bombsDroppedMax - 1;
			_bombsDroppedMax = Mathf.Max (INITIAL_MAX_BOMBS_DROPPED, _bombsDroppedMax);
			return;
		case PowerUpType.SpeedUp:
			speed = speed * 1.5f;
			speed = Mathf.Min (_orgSpeed * 3, speed);
			return;
		case PowerUpType.SlowDown:
			speed = speed * 0.75f;
			speed = Mathf.Max (_orgSpeed * 0.5625f, speed);
			return;
		case PowerUpType.Jump:
			SetJumpEnabled(true);
			return;
		case PowerUpType.Ghost:
			SetGhostEnabled(true);
			return;
		case PowerUpType.ExplosiveSpeech:
			return;
		case PowerUpType.EggsPloder:
			// Only a Local bunny gains remote detonation, and the Fire2 button is enabled the
			// first time.
			if(!_dedonateEnabled && bunnyMode == BunnyMode.Local) {
				_dedonateEnabled = true;
				_inputController.SetFire2ButtonEnabled(true);
			}
			return;
		}
	}

	public void SetGhostEnabled(bool ghostEnabled) {
		if (ghostEnabled) {
			_ghostEnabled = true;
		} else {
			_ghostEnabled = false;
		}
	}

	/// <summary>
	/// Jump can be switched only for a Local bunny, so an NPC never jumps; enabling is skipped when
	/// jump is already on, while disabling always re-syncs the button.
	/// </summary>
	public void SetJumpEnabled(bool jumpEnabled) {
		if(jumpEnabled) {
			if(!_jumpEnabled && bunnyMode == BunnyMode.Local) {
				_jumpEnabled = true;
				_inputController.SetJumpButtonEnabled(_jumpEnabled);
			}
		} else {
			if(bunnyMode == BunnyMode.Local) {
				_jumpEnabled = false;
				_inputController.SetJumpButtonEnabled(_jumpEnabled);
			}
		}
	}

	/// <summary>
	/// True when a prefab is set, fewer than _bombsDroppedMax bombs are held (a list not yet made
	/// counts as empty), at least easterEggBombReleaseRate seconds have passed since the last drop,
	/// and the bunny is grounded.
	/// </summary>
	public bool CanDropBomb() {
		return easterEggBombPrefab != null && (_bombsDropped == null || _bombsDropped.length < _bombsDroppedMax) && (Time.time - _bombDroppedTimestamp) >= easterEggBombReleaseRate && grounded ? true : false;
	}

	/// <summary>
	/// Spawns a bomb centred on the closest ground tile at the bunny's height, or at the bunny's
	/// own spot when no tile is found, then records the bomb and the drop time.
	/// </summary>
	public bool DropBomb() {
		if (!CanDropBomb ()) {
			return false;
		}

		if (_bombsDropped == null) {
			_bombsDropped = new Array ();
		}

		
		EasterEggBomb easterEggBomb = Instantiate (easterEggBombPrefab, _transform.position, Quaternion.identity) as EasterEggBomb;
		GroundTile groundTile = GetClosestGroundTile ();
		if (groundTile != null) {
			Vector3 bombPosition = easterEggBomb.transform.position;
			bombPosition.x = groundTile.transform.position.x;
			bombPosition.z = groundTile.transform.position.z;
			bombPosition.y = _transform.position.y;
			easterEggBomb.transform.position = bombPosition;
		}
		EasterEggBombType bombType = EasterEggBombType.Standard;
		if (_eggxploderEnabled) {
			bombType = EasterEggBombType.Extended;
		}
		// Eggxploder makes the bomb Extended; the last argument stays true until the EggsPloder
		// power-up enables remote detonation.
		easterEggBomb.Setup (bombType, _matController.bunnyType, !_dedonateEnabled);
		_bombsDropped.Push (easterEggBomb);
		_bombDroppedTimestamp = Time.time;
		return true;
	}

	/// <summary>
	/// Calls Explode on each held bomb without removing any; RemoveDetonatedBombs drops them once
	/// their objects are inactive.
	/// </summary>
	public void DetonateDroppedBombs() {
		if (_bombsDropped == null) {
			return;
		}

		int bombDroppedLen = _bombsDropped.length;
		for(int bombIndex = 0; bombIndex < bombDroppedLen; bombIndex++) {
			EasterEggBomb bomb = _bombsDropped[bombIndex] as EasterEggBomb;
			bomb.Explode();
		}
	}

	/// <summary>
	/// Walks backwards so RemoveAt does not shift entries still to be visited, and destroys each
	/// inactive bomb's object.
	/// </summary>
	public void RemoveDetonatedBombs() {
		if (_bombsDropped == null || _bombsDropped.length == 0) {
			return;
		}

		int bombDroppedLen = _bombsDropped.length;
		for(int bombIndex = bombDroppedLen - 1; bombIndex >= 0; bombIndex--) {
			EasterEggBomb bomb = _bombsDropped[bombIndex] as EasterEggBomb;
			if(!bomb.gameObject.active) {
				_bombsDropped.RemoveAt(bombIndex);
				Destroy (bomb.gameObject);
			}
		}
	}
	

	/// <summary>
	/// Casts along the bunny's local down, with no length limit, against the ground layer; returns
	/// the hit's GroundTile, or null on a miss or a hit without one.
	/// </summary>
	protected GroundTile GetGroundTileBelow() {
		GroundTile groundTile = null;
		RaycastHit hit = new RaycastHit ();
				
		if (Physics.Raycast (_transform.position, _transform.TransformDirection (-Vector3.up), out hit, float.PositiveInfinity, _layerMaskForGroundEntities)) {
			groundTile = hit.transform.GetComponent (typeof(GroundTile)) as GroundTile;
		}
		return groundTile;
	}

	/// <summary>
	/// Starts from the tile below, checks the two neighbours along the axis the bunny faces more
	/// (top and bottom when forward is mostly z, otherwise left and right), and keeps whichever is
	/// nearer by SqrtDistanceXZ; returns null when no tile is hit.
	/// </summary>
	public GroundTile GetClosestGroundTile(){
		RaycastHit hit = new RaycastHit ();			
		if (Physics.Raycast (_transform.position, _transform.TransformDirection (-Vector3.up), out hit, float.PositiveInfinity, _layerMaskForGroundEntities)) {
			GroundTile gt = hit.transform.GetComponent (typeof(GroundTile)) as GroundTile;
			float distance = 0;
			if (gt != null) {
				distance = gt.SqrtDistanceXZ (_transform);
				if (Mathf.Abs (_transform.forward.z) > Mathf.Abs (_transform.forward.x)) {
					if(gt.GetTopNeighbor () != null &&
						gt.GetTopNeighbor ().SqrtDistanceXZ(_transform) < distance) {
						gt = gt.GetTopNeighbor ();
						distance = gt.SqrtDistanceXZ (_transform);
					}
					if(gt.GetBottomNeighbor () != null &&
						gt.GetBottomNeighbor ().SqrtDistanceXZ(_transform) < distance) {
						gt = gt.GetBottomNeighbor ();
						distance = gt.SqrtDistanceXZ (_transform);
					}
				} else {
					if(gt.GetLeftNeighbor () != null &&
						gt.GetLeftNeighbor ().SqrtDistanceXZ(_transform) < distance) {
						gt = gt.GetLeftNeighbor ();
						distance = gt.SqrtDistanceXZ (_transform);
					}
					if(gt.GetRightNeighbor () != null &&
						gt.GetRightNeighbor ().SqrtDistanceXZ(_transform) < distance) {
						gt = gt.GetRightNeighbor ();
						distance = gt.SqrtDistanceXZ (_transform);
					}
				}
				return gt;
			}
		}
		return null;
	}

	/// <summary>
	/// Toggles the whole game object, which also stops its Update and FixedUpdate while it is off.
	/// </summary>
	public void EnableBunny() {
		gameObject.active = true;
	}

	public void DisableBunny() {
		gameObject.active = false;
	}

	public void Main() {
	}
}
