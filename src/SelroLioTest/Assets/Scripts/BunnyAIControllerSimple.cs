/*
 * Drives a computer-controlled bunny on a tile grid: while idle it builds a short random path of
 * waypoints, then walks it and raises a bomb-drop flag along the way. ProcessAI is the per-tick
 * state machine. BuildNewPath chains waypoints from GetNextWaypoint, which raycasts along the four
 * axes from the current tile to pick a free neighbour, and GetFreeWaypoint recycles a pool sized
 * by numberOfStepsPerTurn. GetVelocity runs ProcessMove to step toward _currentWaypoint, and
 * IsDroppingBomb consumes the _dropBomb flag that ProcessAI sets. These methods share
 * _currentWaypoint, the pool index, _bombsDropped and _delayStateChange.
 */
using System;

using UnityEngine;
using Random = UnityEngine.Random;

    [Serializable]
    public class BunnyAIControllerSimple : BaseBunnyAIController {
        /// <summary>
        /// x is the minimum and y the maximum passed to Random.Range for the idle pause, so the
        /// defaults give a pause between 1 and 1.5 seconds.
        /// </summary>
        public Vector2 secondsBetweenTurns = new Vector2(1f, 1.5f);
        /// <summary>
        /// Compared in ProcessAI against _bombsDropped, which IsDroppingBomb increments and
        /// BuildNewPath resets. Only the destructible-block drop checks this cap.
        /// </summary>
        public int bombDropCountForTurn = 1;
        /// <summary>
        /// Sets both the pool size in GetFreeWaypoint and the limit in BuildNewPath, which stops
        /// once _currentWaypoint.Size() exceeds this value.
        /// </summary>
        public int numberOfStepsPerTurn = 6;
        public OpponentScanMode opponentScanMode = OpponentScanMode.Sweep;
        private Waypoint _currentWaypoint;
        /// <summary>
        /// Created lazily on first use; slots are handed out in order and rewound by
        /// ResetWaypointPool.
        /// </summary>
        private Waypoint[] _waypointPool = null;
        private int _waypointPoolIndex = 0;
        /// <summary>
        /// When true, an idle bunny with no path waits _secondsBeforeTurn before replanning.
        /// BuildNewPath and a bomb sighting set it false so the next idle tick replans at once; it
        /// becomes true again only once a path exists.
        /// </summary>
        private bool _delayStateChange = true;
        /// <summary>
        /// -1 means not yet computed. It is filled on the first moving tick as tile width squared,
        /// e.g. width 2 gives 4, so it can be compared with sqrMagnitude without a square root.
        /// </summary>
        private float _tileDistanceSqr = -1;
        private int _bombsDropped = 0;
        /// <summary>
        /// Mask with the single bit of the layer named GameItems; only BombSweep uses it.
        /// </summary>
        private LayerMask _gameEntitiesLayerMask = 1 << LayerMask.NameToLayer("GameItems");
        private float _secondsBeforeTurn;

        //Construction
        public BunnyAIControllerSimple(BunnyAIController controller, Transform transform, float visionDistance) :
        base(controller, transform, visionDistance) {
            // The first pause is drawn from the field defaults at construction time.
            _secondsBeforeTurn = Random.Range(secondsBetweenTurns.x, secondsBetweenTurns.y);
        }

        override public void Reboot() {
            base.Reboot();
            ResetWaypointPool();
        }

        override public void ProcessAI() {
            // Because the second group is true whenever _delayStateChange is false or a waypoint
            // remains, the timed wait applies only when _delayStateChange is true and
            // _currentWaypoint is null, as after finishing a path.
            if (this.GetState() == AIState.Idle && ((_delayStateChange && Time.time - this.GetStateTimestamp() > _secondsBeforeTurn) || (_delayStateChange == false || _currentWaypoint != null))) {
                BuildNewPath();
                _secondsBeforeTurn = Random.Range(secondsBetweenTurns.x, secondsBetweenTurns.y);

                // If no path could be built the state stays Idle, and because _delayStateChange is
                // left false, BuildNewPath is retried on the next tick.
                if (_currentWaypoint != null) {
                    this.SetState(AIState.Move);
                }
                               
            } else if (this.GetState() != AIState.Idle) {     
                // Computed lazily because the tile size is only reachable through a waypoint.
                if (this._tileDistanceSqr < 0) {
                    this._tileDistanceSqr = _currentWaypoint.GetGroundTile().GetSize().x;
                    this._tileDistanceSqr *= this._tileDistanceSqr;
                }

                Vector3 nextPoint = _currentWaypoint.GetPosition() - _transform.position;
                // The last waypoint needs exact arrival on x and z, while intermediate ones accept
                // 0.1 units so the bunny turns without stopping. ProcessMove clamps the final step
                // to the remaining distance so the bunny can land on the point.
                if ((_currentWaypoint.GetNextWaypoint() == null && Mathf.Abs(nextPoint.x) == 0 && Mathf.Abs(nextPoint.z) == 0) ||
                    (_currentWaypoint.GetNextWaypoint() != null && Mathf.Abs(nextPoint.x) < 0.1f && Mathf.Abs(nextPoint.z) < 0.1f)) {

                    // Drops only beside a destructible block, under the per-path cap, and when
                    // IsMovingToSafeZone agrees for the waypoint just reached.
                    if (_currentWaypoint.destructibleBlockCount > 0 && _bombsDropped < bombDropCountForTurn && IsMovingToSafeZone(_currentWaypoint)) {
                        this._dropBomb = true;
                    }

                    // The waypoint just reached is kept so the bomb sweep covers both it and the
                    // next one.
                    Waypoint tmpWaypoint = _currentWaypoint;
                    _currentWaypoint = _currentWaypoint.GetNextWaypoint();

                    bool targetIsInSweepingRage = false;
                    if (tmpWaypoint != null) {
                        // Sweeps one tile width from the centre of the reached tile.
                        targetIsInSweepingRage = BombSweep(tmpWaypoint.GetGroundTile().GetPosition(), tmpWaypoint.GetGroundTile().GetSize().x);                        
                    }

                    if (targetIsInSweepingRage == false && _currentWaypoint != null) {
                        targetIsInSweepingRage = BombSweep(_currentWaypoint.GetGroundTile().GetPosition(), _currentWaypoint.GetGroundTile().GetSize().x);
                    }

                    // Abandons the path; with _delayStateChange false, the next idle tick replans
                    // immediately instead of waiting.
                    if (targetIsInSweepingRage) {
                        Debug.Log("Found bomb - getting out of here!!! !!!");
                        this._delayStateChange = false;
                        this.SetState(AIState.Idle);
                    } else if (_currentWaypoint == null) {
                        this.SetState(AIState.Idle);
                    } else {
                        // GetPreviousWaypoint here is the waypoint just reached, because
                        // BuildNewPath linked each waypoint back to its predecessor.
                        if ((opponentScanMode == OpponentScanMode.RayCast && IsOpponentNearBy(_currentWaypoint.GetPreviousWaypoint())) ||
                            (opponentScanMode == OpponentScanMode.Sweep && SweepForOpponentNearBy(_currentWaypoint.GetPreviousWaypoint()))) {
                            if (IsMovingToSafeZone (_currentWaypoint.GetPreviousWaypoint())) {
                                this._dropBomb = true;
                            }       
                        }
                    }                                     
                } else {
                    // Between waypoints, any other living bunny closer than one tile width sets
                    // the flag, with no cap or safe-zone check.
                    UnityScript.Lang.Array bunnies = GameController.SharedGameController().GetBunniesOnStage();

                    if (bunnies != null) {
                        for (int i = 0; i < bunnies.length; ++i) {
                            BunnyController otherBunny = bunnies[i] as BunnyController;
                            if (otherBunny.transform != this._transform && otherBunny.IsAlive()) {
                                if ((otherBunny.transform.position - this._transform.position).sqrMagnitude < this._tileDistanceSqr) {
                                    this._dropBomb = true;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The result depends only on whether waypoint.Size() is at least 3; a null waypoint gives
        /// false.
        /// </summary>
        private bool IsMovingToSafeZone(Waypoint waypoint) {
            if (waypoint == null) {
                return false;
            }

            float safeDist = _currentWaypoint.GetGroundTile().GetSize().x * 1.5f;
            float safeDistSqr = safeDist * safeDist;

            return waypoint.Size() >= 3 ;
        }

        /// <summary>
        /// Overlaps a sphere of one tile width around the bunny itself; the waypoint supplies only
        /// the tile size. Any collider whose object name differs from the bunny's counts as an
        /// opponent.
        /// </summary>
        private bool SweepForOpponentNearBy(Waypoint waypoint) {
            float gridSize = waypoint.GetGroundTile().GetSize().x;
            float halfGridSize = gridSize * 0.5f;
            Collider[] colls = Physics.OverlapSphere(_transform.position, gridSize, _layerMaskForPlayerEntities);
            foreach (Collider c in colls) {
                if (_transform.name != c.transform.name) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Casts four axis-aligned rays, each one tile width long, from the bunny. A hit on an
        /// object with the bunny's own name is ignored, and the first other hit returns true.
        /// </summary>
        private bool IsOpponentNearBy(Waypoint waypoint) {
            if (waypoint == null) {
                return false;
            }

            Vector3 bunnyPosition = _transform.position;
            float gridSize = waypoint.GetGroundTile().GetSize().x;
            float halfGridSize = gridSize * 0.5f;

            RaycastHit hit = new RaycastHit();
            if (Physics.Raycast(bunnyPosition, Vector3.forward, out hit, gridSize, _layerMaskForPlayerEntities)) {
                if (hit.transform.name.Equals(_transform.name) == false) {
                    return true;
                }
            }

            if (Physics.Raycast(bunnyPosition, -Vector3.forward, out hit, gridSize, _layerMaskForPlayerEntities)) {
                if (hit.transform.name.Equals(_transform.name) == false) {
                    return true;
                }
            }

            if (Physics.Raycast(bunnyPosition, -Vector3.right, out hit, gridSize, _layerMaskForPlayerEntities)) {
                if (hit.transform.name.Equals(_transform.name) == false) {
                    return true;
                }
            }

            if (Physics.Raycast(bunnyPosition, Vector3.right, out hit, gridSize, _layerMaskForPlayerEntities)) {
                if (hit.transform.name.Equals(_transform.name) == false) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Each of the four rays stops at its first hit on the GameItems layer, so it reports a
        /// bomb only when that first hit carries the bomb tag.
        /// </summary>
        private bool BombSweep(Vector3 position, float radius) {
            Vector3 bombPosition = position;
            // The ray origin is lifted to the bunny's height rather than staying at the tile's
            // height.
            bombPosition.y = _transform.position.y;

            RaycastHit hit = new RaycastHit();
            if (Physics.Raycast(bombPosition, Vector3.forward, out hit, radius, _gameEntitiesLayerMask)) {
                if (hit.transform.CompareTag("EasterEggBomb")) return true;
            }

            if (Physics.Raycast(bombPosition, -Vector3.forward, out hit, radius, _gameEntitiesLayerMask)) {
                if (hit.transform.CompareTag("EasterEggBomb")) return true;
            }

            if (Physics.Raycast(bombPosition, -Vector3.right, out hit, radius, _gameEntitiesLayerMask)) {
                if (hit.transform.CompareTag("EasterEggBomb")) return true;
            }

            if (Physics.Raycast(bombPosition, Vector3.right, out hit, radius, _gameEntitiesLayerMask)) {
                if (hit.transform.CompareTag("EasterEggBomb")) return true;
            }

            return false;
        }

        /// <summary>
        /// Reading true clears the flag and counts one drop, so each flagged drop is reported once
        /// and counts toward bombDropCountForTurn.
        /// </summary>
        override public bool IsDroppingBomb() {
            if (_dropBomb) {
                this._dropBomb = false;
                _bombsDropped++;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Hands out pooled waypoints in order, creating the pool on the first call.
        /// </summary>
        private Waypoint GetFreeWaypoint() {
            if (_waypointPool == null) {
                _waypointPool = new Waypoint[numberOfStepsPerTurn];
                for (int i = 0; i < numberOfStepsPerTurn; ++i) {
                    _waypointPool[i] = new Waypoint();
                }
            }

            // Waypoints created past the pool's end are not kept, and ResetWaypointPool never
            // resets them.
            if (_waypointPoolIndex >= _waypointPool.Length) {
                //Just create a new one
                return new Waypoint();
            }

            int index = _waypointPoolIndex++;
            return _waypointPool[index];
        }

        /// <summary>
        /// Clears the current path first, so a later ProcessAI sees no waypoint even when the pool
        /// was never created.
        /// </summary>
        private void ResetWaypointPool() {
            _currentWaypoint = null;
            if (_waypointPool == null) {
                return;
            }
            for (int i = 0; i < numberOfStepsPerTurn; ++i) {
                _waypointPool[i].Reset();
            }
            _waypointPoolIndex = 0;
        }

        private void BuildNewPath() {
            // Rewinding the pool before building reuses the previous path's waypoint objects, so
            // the old chain must no longer be in use.
            ResetWaypointPool();

            this._delayStateChange = false;
            this._bombsDropped = 0;

            Waypoint addedWaypoint = null;
            Waypoint previousWaypoint = null;
            GroundTile groundTile = this.GetGroundTileBelow();

            int craziness = 0;

            // Caps the attempts at 50, so a run of rejected tiles cannot loop forever.
            while (++craziness <= 50) {
                if (previousWaypoint != null) {
                    // GetNextWaypoint adds the block count around this waypoint's tile; zeroing it
                    // first keeps a retry from the same tile from counting twice.
                    previousWaypoint.destructibleBlockCount = 0;
                }

                Waypoint nxt = GetNextWaypoint(previousWaypoint, groundTile);
                // A null result means no neighbour could be chosen, and the path built so far is
                // kept.
                if (nxt == null) {
                    // cannot build a valid path
                    Debug.Log(_transform.name + " is exiting loop as I'm unable to find a valid tile" );
                    break;
                }

                if (_currentWaypoint == null) {
                    this._currentWaypoint = nxt;
                    addedWaypoint = nxt;
                } else if (_currentWaypoint.Contains(nxt)) {
                    // The tile is already on the path; the pool slot just taken is left unused,
                    // and the loop retries from the same tile.
                    continue;
                } else {
                    addedWaypoint = nxt;
                }

                if (previousWaypoint != null) {
                    previousWaypoint.SetNextWaypoint(addedWaypoint);
                    addedWaypoint.SetPreviousWaypoint(previousWaypoint);
                }

                previousWaypoint = addedWaypoint;
                groundTile = addedWaypoint.GetGroundTile();

                // With the default of 6, building stops once _currentWaypoint.Size() reaches 7.
                if (_currentWaypoint.Size() > numberOfStepsPerTurn) {
                    break;
                }
            }

            if (_currentWaypoint != null) {
                this._delayStateChange = true;
            }
        }

        /// <summary>
        /// Picks one neighbouring tile of groundTile and wraps it in a pooled waypoint, or returns
        /// null if none qualifies within 50 tries.
        /// </summary>
        private Waypoint GetNextWaypoint(Waypoint previousWaypoint, GroundTile groundTile) {
            if (groundTile == null) {
                Debug.Log(_transform.name + " GetNextWaypoint cannot run because cannot find a ground tile");
                return null;
            }

            Waypoint waypoint = null;
            GroundTile chosenTile = null;

            Vector3 tilePosition = groundTile.transform.position;
            
            // The first step measures from the bunny's own position, since it may not yet stand on
            // a tile centre.
            if (_currentWaypoint == null) {
                tilePosition = _transform.position;
            }

            tilePosition.y = _transform.position.y;

            // Test for a destructible block
            float tileSize = 0;
            float halfTileSize = 0;
            if(groundTile != null)
            {
                tileSize = groundTile.GetSize().x;
                halfTileSize = tileSize * 0.5f;
            }
            float testDistance = tileSize;

            RaycastHit hit = new RaycastHit();

            Transform topTransform = null;
            float topDistance = 0;
            // Each ray records the nearest object on _layerMaskForGameEntities within one tile
            // width; null means that side had no hit.
            if (Physics.Raycast(tilePosition, Vector3.forward, out hit, testDistance, _layerMaskForGameEntities)) {
                topTransform = hit.transform;
                topDistance = hit.distance;
            }

            Transform bottomTransform = null;
            float bottomDistance = 0;
            if (Physics.Raycast(tilePosition, -Vector3.forward, out hit, testDistance, _layerMaskForGameEntities)) {
                bottomTransform = hit.transform;
                bottomDistance = hit.distance;
            }

            Transform leftTransform = null;
            float leftDistance = 0;
            if (Physics.Raycast(tilePosition, -Vector3.right, out hit, testDistance, _layerMaskForGameEntities)) {
                leftTransform = hit.transform;
                leftDistance = hit.distance;
            }

            Transform rightTransform = null;
            float rightDistance = 0;
            if (Physics.Raycast(tilePosition, Vector3.right, out hit, testDistance, _layerMaskForGameEntities)) {
                rightTransform = hit.transform;
                rightDistance = hit.distance;
            }

            // Every destructible block found around this tile is credited to the waypoint that
            // stands on it.
            if (previousWaypoint != null) {
                if (topTransform != null && topTransform.tag == "DestructibleBlock") {
                    previousWaypoint.destructibleBlockCount++;
                }
                if (bottomTransform != null && bottomTransform.tag == "DestructibleBlock") {
                    previousWaypoint.destructibleBlockCount++;
                }
                if (leftTransform != null && leftTransform.tag == "DestructibleBlock") {
                    previousWaypoint.destructibleBlockCount++;
                }
                if (rightTransform != null && rightTransform.tag == "DestructibleBlock") {
                    previousWaypoint.destructibleBlockCount++;
                }
            }

            // Direction codes: 0 forward, 1 back, 2 right, 3 left.
            int decision = Random.Range(0, 4);
            bool decisionIsValid = false;

            // The integer overload returns 0 to 99, so the test at 70 passes for 71 of 100 values,
            // about a 71% chance to keep the current heading.
            float percentToFollowSameDir = Random.Range(0, 100);
            if (percentToFollowSameDir <= 70) {
                // Exact vector equality, so keeping the heading applies only while the bunny faces
                // straight along an axis.
                if (_transform.forward == Vector3.forward) {
                    if (topTransform == null || topTransform.tag == "PowerUp") {
                        decision = 0;
                        decisionIsValid = true;
                    }
                } else if (_transform.forward == -Vector3.forward) {
                    if (bottomTransform == null || bottomTransform.tag == "PowerUp") {
                        decision = 1;
                        decisionIsValid = true;
                    }
                } else if (_transform.forward == Vector3.right) {
                    if (rightTransform == null || rightTransform.tag == "PowerUp") {
                        decision = 2;
                        decisionIsValid = true;
                    }
                } else if (_transform.forward == -Vector3.right) {
                    if (leftTransform == null || leftTransform.tag == "PowerUp") {
                        decision = 3;
                        decisionIsValid = true;
                    }
                }
            }

            // Without a kept heading, a side with a power-up is preferred in the order forward,
            // back, right, left; otherwise the random choice stands.
            if (decisionIsValid == false) {
                if (topTransform != null && topTransform.tag == "PowerUp") {
                    decision = 0;
                } else if (bottomTransform != null && bottomTransform.tag == "PowerUp") {
                    decision = 1;
                } else if (rightTransform != null && rightTransform.tag == "PowerUp") {
                    decision = 2;
                } else if (leftTransform != null && leftTransform.tag == "PowerUp") {
                    decision = 3;
                }
            }

            int crazyCount = 0;
            // A direction is taken when its ray had no hit or hit a power-up and
            // IsNextGroundTileEmpty returns false; otherwise a new random direction is drawn.
            // After 50 failures chosenTile stays null and no waypoint is returned.
            while (++crazyCount <= 50) {
                if (decision == 0) {
                    if ((topTransform == null || topTransform.tag == "PowerUp") && this.IsNextGroundTileEmpty(groundTile, Vector3.forward) == false) {
                        chosenTile = this.GetGroundTileInDirection(groundTile, Vector3.forward);
                        break;
                    }
                } else if (decision == 1) {
                    if ((bottomTransform == null || bottomTransform.tag == "PowerUp") && this.IsNextGroundTileEmpty(groundTile, -Vector3.forward) == false) {
                        chosenTile = this.GetGroundTileInDirection(groundTile, -Vector3.forward);
                        break;
                    }
                } else if (decision == 2) {
                    if ((rightTransform == null || rightTransform.tag == "PowerUp") && this.IsNextGroundTileEmpty(groundTile, Vector3.right) == false) {
                        chosenTile = this.GetGroundTileInDirection(groundTile, Vector3.right);
                        break;
                    }
                } else if (decision == 3) {
                    if ((leftTransform == null || leftTransform.tag == "PowerUp") && this.IsNextGroundTileEmpty(groundTile, -Vector3.right) == false) {
                        chosenTile = this.GetGroundTileInDirection(groundTile, -Vector3.right);
                        break;
                    }
                }
                decision = Random.Range(0, 4);
            }

            // Create a waypoint for our chosen direction
            if (chosenTile != null) {
                waypoint = GetFreeWaypoint();
                waypoint.SetGroundTile(chosenTile);
            }

            return waypoint;
        }

        /// <summary>
        /// Computes this frame's velocity toward _currentWaypoint, and does nothing while Idle or
        /// when there is no waypoint.
        /// </summary>
        private void ProcessMove(float speed) {
            if (this.GetState() == AIState.Idle || _currentWaypoint == null) {
                return;
            }

            Vector3 wayPointPosition = _currentWaypoint.GetPosition();

            // calculate direction to waypoint and normalize so our positions follow angle not distance
            Vector3 dirToWayPoint = wayPointPosition - _transform.position;
            dirToWayPoint.y = 0;
            Vector3 direction = dirToWayPoint.normalized;
            
            // The facing direction updates only while more than about 0.71 units (the square root
            // of 0.5) away. It snaps to the dominant axis, and an exact diagonal tie zeroes both
            // axes.
            if (dirToWayPoint.sqrMagnitude > 0.5) {
                _direction = direction;

                if (Mathf.Abs(_direction.x) > Mathf.Abs(_direction.z)) {
                    _direction.z = 0;
                } else if (Mathf.Abs(_direction.x) < Mathf.Abs(_direction.z)) {
                    _direction.x = 0;
                } else {
                    _direction.x = 0;
                    _direction.z = 0;
                }
            }

            // update horizontal velocity and movement direction
            if (_transform.position.x < wayPointPosition.x) {
                // Clamps the step so it never overshoots: at speed 4 and deltaTime 0.02 the step
                // is 0.08, but if only 0.05 remains, velocity.x becomes 0.05.
                _velocity.x = speed * Time.deltaTime;

                if (_velocity.x + _transform.position.x > wayPointPosition.x) {
                    _velocity.x = wayPointPosition.x - _transform.position.x;
                }
            } else if (_transform.position.x > wayPointPosition.x) {
                _velocity.x = -speed * Time.deltaTime;

                if (_velocity.x + _transform.position.x < wayPointPosition.x) {
                    _velocity.x = -(_transform.position.x - wayPointPosition.x);
                }
            } else {
                _velocity.x = 0;
            }

            // The z axis is clamped the same way, independently of x.
            if (_transform.position.z < wayPointPosition.z) {
                _velocity.z = speed * Time.deltaTime;

                if (_velocity.z + _transform.position.z > wayPointPosition.z) {
                    _velocity.z = wayPointPosition.z - _transform.position.z;
                }
            } else if (_transform.position.z > wayPointPosition.z) {
                _velocity.z = -speed * Time.deltaTime;

                if (_velocity.z + _transform.position.z < wayPointPosition.z) {
                    _velocity.z = -(_transform.position.z - wayPointPosition.z);
                }
            } else {
                _velocity.z = 0;
            }
        }

        /// <summary>
        /// Polling the velocity is what advances movement, so ProcessMove runs once per call.
        /// </summary>
        override public Vector3 GetVelocity() {
            this.ProcessMove(_controller.GetSpeed());
            return _velocity;
        }
    }
