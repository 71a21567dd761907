/*
 * Base MonoBehaviour that gives game objects shared helpers: position and velocity accessors,
 * lazily cached component lookups, facing direction, animation playback by enum name, layer and
 * activation changes, cloning, destruction and null-checked delegate calls. The component getters
 * fill their cache on first access through GC, which tries the object itself before its children.
 * A cached reference is kept until Unity destroys it or a setter replaces it. Facing is held in
 * isFacingRight and has to move together with a transform's X scale flip; FlipX, FacePlayer and
 * FaceMoveDirection each flip a scale and toggle the flag together.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Seltemex.JumpJetRex.Player;
using TMPro;
using DG.Tweening;
using Seltemex.Libs;
using Callback = DG.Tweening.TweenCallback;

namespace Seltemex.JumpJetRex
{
	public class GameBehavior : MonoBehaviour
	{
		/// <summary>
		/// Used by PlayAnimation, which does nothing while this is unset; it is separate from the
		/// cached animation field behind the Animation property.
		/// </summary>
		[HideInInspector]
		public tk2dSpriteAnimator animator;

		protected GameSaveApi currentSave;

		public bool snapToPixel = true;

		/// <summary>
		/// Rounds the current position through SnapXY when snapToPixel is on.
		/// </summary>
		void WakeUp()
		{
			if(snapToPixel) {
				Pos = Pos.SnapXY();
			}
		}

		protected bool isFacingRight = true;

		#region Reference Cache
		protected GameManager gameManager;
		protected ColliderDispatcher collisions;
		protected tk2dSprite _sprite;
		protected tk2dSpriteAnimator animation;
		protected Camera camera;
		protected Renderer renderer;
		protected Collider2D collider;
		protected BoxCollider2D boxCollider;
		protected Rigidbody2D rigidbody;
		protected CircleCollider2D circleCollider;
		#endregion

		#region Getters and Setters
		#region Common Getters
		/// <summary>
		/// Reading returns this object's tag, but assigning sets the tag only on direct children
		/// and leaves this object's own tag unchanged.
		/// </summary>
		public string Tag {
			get { return this.gameObject.tag; }
			set {
				foreach(Transform child in this.transform) {
					child.gameObject.tag = value;
				}
			}
		}

		public Vector3 Pos {
			get {return this.transform.position;}
			set {this.transform.position = value;}
		}

		/// <summary>
		/// Assigning a Vector2 converts to a Vector3 with z = 0, so setting this resets the
		/// object's depth.
		/// </summary>
		public Vector2 Pos2d {
			get {return this.transform.position;}
			set {this.transform.position = value;}
		}

		/// <summary>
		/// Goes through Rigidbody; a Rigidbody2D velocity is 2D, so z is zero on read and dropped
		/// on write.
		/// </summary>
		public Vector3 Vel {
			get { return this.Rigidbody.velocity; }
			set { this.Rigidbody.velocity = value; }
		}

		/// <summary>
		/// On first read it falls back to the GameManager.instance singleton; OnDestroy clears the
		/// field.
		/// </summary>
		public GameManager GameManager
		{
			get {
				if(this.gameManager == null)
					this.gameManager = GameManager.instance;
				return gameManager;
			}
			set {
				this.gameManager = value;
			}
		}

		public float X {
			get {return Pos.x;}
		}

		public float Y {
			get {return Pos.y;}
		}

		/// <summary>
		/// This getter and the ones below test the cache with Unity's bool conversion, so a
		/// destroyed component counts as missing and is looked up again on the next access.
		/// </summary>
		public ColliderDispatcher Collisions {
			get { 
				if(!collisions)
					collisions = GC<ColliderDispatcher>();
				return collisions; 
			}
			set {collisions = value;}
		}
		public tk2dSprite Sprite {
			get {
				if(!_sprite)
					_sprite = GC<tk2dSprite>();
				return _sprite;
			}
			set {_sprite = value;}
		}

		public tk2dSpriteAnimator Animation {
			get { 
				if(!animation)
					animation = GC<tk2dSpriteAnimator>();
				return animation; 
			}
			set {animation = value;}
		}

		public Camera Camera {
			get {
				if(!camera)
					camera = GC<Camera>();
				return camera;
			}
			set {camera = value;}
		}
		public Renderer Renderer {
			get {
				if(!renderer)
					renderer = GC<Renderer>();
				return renderer;
			}
			set {renderer = value;}
		}
		public Collider2D Collider {
			get {
				if(!collider)
					collider = GC<Collider2D>();
				return collider;
			}
			set {collider = value;}
		}
		public BoxCollider2D BoxCollider {
			get {
				if(!boxCollider)
					boxCollider = GC<BoxCollider2D>();
				return boxCollider;
			}
			set {boxCollider = value;}
		}
		/// <summary>
		/// Read-only, unlike the other cached getters.
		/// </summary>
		public Rigidbody2D Rigidbody {
			get {
				if(!rigidbody)
					rigidbody = GC<Rigidbody2D>();
				return rigidbody;
			}
		}

		public CircleCollider2D CircleCollider {
			get {
				if(!circleCollider)
					circleCollider = GC<CircleCollider2D>();
				return circleCollider;
			}
			set {circleCollider = value;}
		}

		/// <summary>
		/// Checks this object first, then its children, and returns null when neither has the
		/// component.
		/// </summary>
		public T GC<T>() {
			T result = GetComponent<T>();
			if(result == null) result = GetComponentInChildren<T>();
			return result;
		}
		#endregion

		#region IsFacingRight
		public bool IsFacingRight {
			get {
				return isFacingRight;
			}
			set {
				this.isFacingRight = value;
			}
		}

		/// <summary>
		/// Keeps the flag and the X scale in step; overrides should keep both changing together.
		/// </summary>
		public virtual void FlipX() {
			IsFacingRight = !IsFacingRight;
			this.transform.FlipScaleX();
		}
		#endregion

		#region Actived
		public bool IsActive
		{
			get {
				return this.gameObject.activeSelf;
			}
			set {
				this.gameObject.SetActive(value);
			}
		}

		/// <summary>
		/// True only when a PlayerScript is on the object or one of its parents and that player's
		/// model is not a zombie.
		/// </summary>
		public bool IsPlayer(GameObject gameObject) {
			var player = gameObject.GetComponentInParent<PlayerScript>();
			return player && !player.model.IsZombie;
		}

		protected void SetChildrenActive(bool value = true)
		{
			foreach (Transform childTransform in transform)
			{
				childTransform.gameObject.SetActive(value);
			}
		}

		/// <summary>
		/// Passing a parent switches the colliders under that object instead of this one; inactive
		/// children are not included by this GetComponentsInChildren call.
		/// </summary>
		public virtual void EnableColliders(bool value = true, GameObject parent = null)
		{
			var colliders = (parent ? parent : this.gameObject).GetComponentsInChildren<Collider2D>();
			foreach(var collider in colliders) collider.enabled = value;
		}

		/// <summary>
		/// With includeInactive false this is the plain Unity search; with true it takes the first
		/// match from the full list including inactive objects, or null if there is none.
		/// </summary>
		public T GetComponentInChildren<T>(bool includeInactive, GameObject target = null) where T : Component
		{
			if(target == null) target = gameObject;
			T result = includeInactive ? null : target.GetComponentInChildren<T>();
			if(includeInactive) {
				var options = target.GetComponentsInChildren<T>(true);
				if(options.Length > 0) result = options[0];
			}
			return result;
		}
		#endregion
		#endregion


		/* 
		   ========================
		   === ANIMATION PLAYER ===
		   ========================
		*/

		public void PlayAnimation<T>(T animation, bool allowInterrupt = false, int interrupFrame = 0) where T : struct
		{
			if(!animator) {
				return;
			}
			// The enum value's name must match a clip name in the animator. With allowInterrupt
			// set and that clip already current, playback restarts from interrupFrame; otherwise
			// Play is called with the name.
			var animationName = Enum.GetName(typeof(T), animation);
			if(allowInterrupt && animationName == animator.CurrentClip.name) {
				animator.Stop();
				animator.PlayFromFrame(interrupFrame);
			}
			else {
				animator.Play(animationName);
			}	
		}

		/// <summary>
		/// Recolours both TextMeshPro and tk2d text meshes on the object and its active children.
		/// </summary>
		protected void ColorizeText(GameObject gameObject, Color color)
		{
			var textMeshes = gameObject.GetComponentsInChildren<TMPro.TextMeshPro>();
			foreach(var mesh in textMeshes) {
				mesh.color = color;
			}

			var legacyMeshes = gameObject.GetComponentsInChildren<tk2dTextMesh>();
			foreach(var mesh in legacyMeshes) {
				mesh.color = color;
			}
		}

		public virtual void FacePlayer(PlayerScript player = null)
		{
			FacePlayer(gameObject.transform, player);
		}

		/// <summary>
		/// With no player given it uses the closest one at any distance, and returns if there is
		/// none. It flips only when the player lies on the side opposite the current facing: at x 2
		/// facing left with the player at 5, it turns right; equal x changes nothing.
		/// </summary>
		public virtual void FacePlayer(Transform transform, PlayerScript player = null)
		{
			if(!player) player = AppManager.Players.FindClosest(Pos, float.MaxValue);
			if(!player) return;
			if((Pos.x < player.Pos.x && !IsFacingRight) || (Pos.x > player.Pos.x && IsFacingRight)) {
				transform.FlipScaleX();
				IsFacingRight = !IsFacingRight;
			}
		}

		void Log(string message)
		{
			Seltemex.Libs.Logger.Log(message, null, null);
		}

		protected void ErrorIfNull<T>(T instance)
		{
			if(instance == null) Debug.LogError("Missing instance of <" + typeof(T) + ">");
		}

		public void SetLayer(string layer, bool recursive = true)
		{
			SetLayer(LayerMask.NameToLayer(layer), recursive);
		}

		/// <summary>
		/// The recursive pass includes inactive descendants, and this object's own Transform is in
		/// that list too, so its layer is set a second time.
		/// </summary>
		public void SetLayer(int layer, bool recursive = true)
		{
			gameObject.layer = layer;
			if(recursive) {
				foreach(Transform t in GetComponentsInChildren<Transform>(true)) {
					t.gameObject.layer = layer;
				}
			}
		}

		/// <summary>
		/// The copy takes the target's position and rotation, then goes under parent or, when none
		/// is given, under the target's own parent.
		/// </summary>
		public T Clone<T>(T target, bool isActive = true, Transform parent = null) where T : Component
		{
			var child = Instantiate(target, target.transform.position, target.transform.rotation);
			child.gameObject.SetActive(isActive);
			child.transform.parent = parent ? parent : target.transform.parent;
			return child;
		}

		public T Instantiate<T>(T prefab, Vector3 pos, Quaternion rotation) where T : UnityEngine.Object
		{
			return UnityEngine.Object.Instantiate(prefab, pos, rotation) as T;
		}

		public T Instantiate<T>(T prefab) where T : UnityEngine.Object
		{
			return GameObject.Instantiate<T>(prefab);
		}

		/* === DESTORY === */
		public void Destroy(GameObject o = null)
		{
			// With no argument the object carrying this behaviour is destroyed.
			if(o == null) o = gameObject;
			UnityEngine.Object.Destroy(o);
		}


		public void DestroyComponent(UnityEngine.Object o)
		{
			UnityEngine.Object.Destroy(o);
		}

		public void FindAndDestroy<T>() where T : MonoBehaviour
		{
			// Takes one active object of type T from anywhere in the scene and destroys its whole
			// GameObject.
			var target = GameObject.FindObjectOfType<T>();
			if(target) Destroy(target.gameObject);
		}

		void OnDestroy()
		{
			GameManager = null;
		}

		#region Dispatcher
		/// <summary>
		/// Each Dispatch overload calls the delegate only when it is non-null, so unset callbacks
		/// are skipped.
		/// </summary>
		public void Dispatch(Action action)
		{
			if(action != null)
				action();
		}

		// Dispatch with parameter
		public void Dispatch<T0>(Action<T0> action, T0 param0)
		{
			if(action != null)
				action(param0);
		}

		// Dispatch with 2 parameters
		public void Dispatch<T0,T1>(Action<T0, T1> action, T0 param0, T1 param1)
		{
			if(action != null)
				action(param0, param1);
		}

		// Dispatch with 3 parameters
		public void Dispatch<T0, T1, T2>(Action<T0,T1,T2> action, T0 param0, T1 param1, T2 param2)
		{
			if(action != null)
				action(param0, param1, param2);
		}

		// Dispatch with 4 parameters
		public void Dispatch<T0,T1,T2,T3>(Action<T0,T1,T2,T3> action, T0 param0, T1 param1, T2 param2, T3 param3)
		{
			if(action != null)
				action(param0,param1,param2,param3);
		}

		#endregion
		protected void FaceMoveDirection()
		{
			if(!Rigidbody) return;
			// Flip the character to match the move direction
			if(Vel.x > 0 && !isFacingRight || Vel.x < 0 && isFacingRight) {
				FlipX();
			}
		}

		/// <summary>
		/// The != here resolves to UnityEngine.Object's operator, so a destroyed behaviour also
		/// tests false, and `if (behaviour)` works as a null-or-destroyed check.
		/// </summary>
		public static implicit operator bool(GameBehavior me)
		{
			 return me != null;
		}
	}
}
