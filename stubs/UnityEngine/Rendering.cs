// Stand-in for the Unity engine, which is not available here; no part of the game.
// Cameras, renderers, GUI elements, animation and sound: no picture and no sound device, only the state
// that the host prints.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Camera : Behaviour {
		public float fieldOfView { get; set; } = 60;

		public static Camera main => EngineHost.scene.Where(g => g.active && g.tag == "MainCamera")
			.Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

		private float TanHalf => (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
		private float Aspect => (float)Screen.width / Screen.height;

		// a perspective camera looking along its forward
		public Ray ScreenPointToRay(Vector3 position) {
			float x = (2 * position.x / Screen.width - 1) * TanHalf * Aspect;
			float y = (2 * position.y / Screen.height - 1) * TanHalf;
			return new Ray(transform.position, transform.rotation * new Vector3(x, y, 1));
		}

		public Vector3 WorldToScreenPoint(Vector3 position) {
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			return new Vector3((local.x / (local.z * TanHalf * Aspect) + 1) * 0.5f * Screen.width,
				(local.y / (local.z * TanHalf) + 1) * 0.5f * Screen.height, local.z);
		}
	}

	public class Light : Behaviour { }

	public static class RenderSettings {
		public static Color ambientLight { get; set; }
	}

	public class Texture : Object { }

	public class Texture2D : Texture {
		public Texture2D(int width, int height) { }
	}

	public class Material : Object {
		public Texture mainTexture { get; set; }
		public Vector2 mainTextureOffset { get; set; }
		public Color color { get; set; } = new Color(1, 1, 1, 1);

		public Material(string contents) { name = contents; }

		public Material(Material source) {
			name = source.name;
			mainTexture = source.mainTexture;
			mainTextureOffset = source.mainTextureOffset;
			color = source.color;
		}
	}

	// every renderer draws a unit cube: its bounds are centred on its transform with the size of its lossyScale
	public class Renderer : Component {
		public bool enabled { get; set; } = true;
		private Material _material;
		[NonSerialized] private bool _ownMaterial;

		public Material material {
			get {
				if (!_ownMaterial && _material != null) {
					_material = new Material(_material);
					_ownMaterial = true;
				}
				return _material;
			}
			set { _material = value; _ownMaterial = false; }
		}

		public Material[] materials => new[] { material };
		public Bounds bounds => new Bounds(transform.position, transform.lossyScale);
	}

	public class MeshRenderer : Renderer { }

	public class GUITexture : Behaviour {
		public Texture texture { get; set; }
		public Rect pixelInset { get; set; }
		public Color color { get; set; } = new Color(0.5f, 0.5f, 0.5f, 0.5f);

		// the inset placed by the transform's position, a fraction of the screen
		public Rect GetScreenRect() {
			Vector3 p = transform.position;
			Rect r = pixelInset;
			return new Rect(p.x * Screen.width + r.x, p.y * Screen.height + r.y, r.width, r.height);
		}
	}

	public class GUIText : Behaviour {
		public Vector2 pixelOffset { get; set; }
		public string text { get; set; } = "";
	}

	public class TextMesh : Component {
		public string text { get; set; } = "";
	}

	public class ParticleEmitter : Component {
		public float minEnergy { get; set; } = 1;
		public float maxEnergy { get; set; } = 1;
		public float minSize { get; set; } = 0.15f;
		public float maxSize { get; set; } = 0.3f;
		public Vector3 rndVelocity { get; set; }
	}

	public enum WrapMode { Default, Once, Loop, ClampForever }

	public class AnimationClip : Object { }

	public class AnimationState {
		public WrapMode wrapMode { get; set; }
		public int layer { get; set; }
		public float speed { get; set; } = 1;
	}

	// the clip last cross-faded is the one that plays
	public class Animation : Behaviour {
		private readonly Dictionary<string, AnimationState> _states = new Dictionary<string, AnimationState>();
		private string _playing;

		public void AddClip(AnimationClip clip, string newName) { _states[newName] = new AnimationState(); }
		public AnimationState this[string name] => _states[name];
		public void Stop() { _playing = null; }
		public void CrossFade(string animation, float fadeLength) { _playing = animation; }
		public void Blend(string animation, float targetWeight, float fadeLength) { }
		public bool isPlaying => _playing != null;

		// for the host: the name of the clip that plays, or null
		public string playingClip => _playing;
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour {
		public AudioClip clip { get; set; }
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { PlayClipAtPoint(clip, position, 1); }

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) {
			if (clip != null) Console.WriteLine("sound: " + clip.name);
		}
	}
}
