/*
 * Drives a bunny's legacy Animation component from its movement and status controllers. Awake
 * caches the transform, and Start caches the sibling components, sets each clip's wrap mode, layer
 * and walking speed, then stops all clips. Each frame, while the bunny is grounded and alive,
 * Update cross-fades to walking when it moves. When it stands still, Update fades walking out and
 * shows Alert until the idle delay passes, then switches to Jumping2. Other scripts call the Play
 * methods to start win, loss, hit and death clips on higher layers that override the movement
 * clips.
 */
using System;

using UnityEngine;

    [Serializable]
    [RequireComponent(typeof(BunnyController))]
    public class BunnyAnimController : MonoBehaviour {
        /// <summary>
        /// Seconds the bunny must stand still before the idle Alert clip gives way to Jumping2.
        /// </summary>
        public float playJumpingDelay = 3;
        /// <summary>
        /// Absolute Time.time deadline, reset to now plus the delay while the bunny moves. For
        /// example, stopping at t=10 with a delay of 3 shows Jumping2 from t=13.
        /// </summary>
        private float playJumpingTime = 0;
        private BunnyController _bunnyController;
        private BunnyStatusController _bunnyStatusController;
        private Animation _animation;
        private Transform _transform;

        virtual public void Awake() {
            this._transform = this.transform;
        }

        // Use this for initialization
        virtual public void Start () {
            _bunnyController = GetComponent(typeof(BunnyController)) as BunnyController;
            _bunnyStatusController = GetComponent(typeof(BunnyStatusController)) as BunnyStatusController;
            _animation = GetComponent(typeof(Animation)) as Animation;

            // Starts the idle countdown from spawn.
            this.playJumpingTime = Time.time + this.playJumpingDelay;
            this.InitAnimations();
        }

        /// <summary>
        /// Each name used here must match a clip on the Animation component.
        /// </summary>
        private void InitAnimations() {
            _animation["Default Take"].wrapMode = WrapMode.Loop;
            _animation["Alert"].wrapMode = WrapMode.ClampForever;
            _animation["Celebrate"].wrapMode = WrapMode.Loop;
            _animation["EarFlapping"].wrapMode = WrapMode.Loop;
            _animation["Hit"].wrapMode = WrapMode.Once;
            _animation["Jumping1"].wrapMode = WrapMode.Loop;
            _animation["Jumping2"].wrapMode = WrapMode.Loop;
            _animation["JumpingSideToSide"].wrapMode = WrapMode.Loop;
            _animation["Killed"].wrapMode = WrapMode.ClampForever;
            _animation["LookingAround"].wrapMode = WrapMode.Once;
            _animation["Walking"].wrapMode = WrapMode.Loop;

            // Higher layers take precedence, so Killed (10) and Hit (8) override Celebrate (7),
            // Walking (6) and the idle clips.
            _animation["Default Take"].layer = 0;
            _animation["EarFlapping"].layer = 2;
            _animation["Alert"].layer = 2;
            _animation["Celebrate"].layer = 7;
            _animation["LookingAround"].layer = 2;
            _animation["Jumping1"].layer = 3;
            _animation["Jumping2"].layer = 3;
            _animation["JumpingSideToSide"].layer = 3;
            _animation["Walking"].layer = 6;
            _animation["Hit"].layer = 8;
            _animation["Killed"].layer = 10;

            _animation["Walking"].speed = 1.7f;
            // Nothing plays until Update or a Play method starts a clip.
            _animation.Stop();
        }
    
        // Update is called once per frame
        virtual public void Update () {
            // Movement clips change only while grounded and alive; otherwise the current clips
            // keep playing.
            if (_bunnyController.IsGrounded() && _bunnyStatusController.IsAlive()) {
                if (this._bunnyController.IsMoving()) {
                    _animation.CrossFade("Walking", 0.2f);
                    this.playJumpingTime = Time.time + this.playJumpingDelay;
                } else {                 
                    // Fades walking's weight to zero over 0.3 s instead of cutting it.
                    _animation.Blend("Walking", 0, 0.3f);                    

                    if (Time.time > this.playJumpingTime) {
                        // Alert and Jumping2 sit on different layers, so one is faded out
                        // explicitly before the other is cross-faded in.
                        _animation.Blend("Alert", 0, 0.5f);
                        _animation.CrossFade("Jumping2", 0.5f);
                    } else {
                        this.animation.Blend("Jumping2", 0, 0.5f);
                        _animation.CrossFade("Alert", 0.5f);
                    }
                }
            }
        }

        public virtual void PlayWonAnimation() {
            // Turns the bunny to face negative world Z, even when it is not alive.
            this._transform.forward = -Vector3.forward;
            if (_bunnyStatusController.IsAlive()) {
                _animation.CrossFade("Celebrate", 0.2f);
            }
        }

        public virtual void PlayLostAnimation() {
            if (_bunnyStatusController.IsAlive()) {
                _animation.CrossFade("LookingAround", 0.2f);
            } 
        }

        /// <summary>
        /// Not gated on IsAlive, unlike the win and loss clips.
        /// </summary>
        public virtual void PlayHitAnimation() {
            _animation.CrossFade("Hit", 0.2f);
        }

        public virtual void PlayDieAnimation() {
            _animation.CrossFade("Killed", 0.2f);
        }

        public virtual bool IsPlaying() {
            return _animation.isPlaying;
        }
    }
