namespace Seltemex.JumpJetRex
{
	/// <summary>
	/// One state of a FiniteStateMachine. The machine sets entity when the state is registered.
	/// isLocked marks a state that the owner's checks must not leave unless forced.
	/// </summary>
	public abstract class FSMState<TEntity, TId>
	{
		protected TEntity entity;
		public bool isLocked;

		public abstract TId Id { get; }

		internal void SetEntity(TEntity value)
		{
			entity = value;
		}

		public virtual void Enter()
		{
		}

		public virtual void Exit()
		{
		}

		public virtual void Update()
		{
		}

		public virtual void FixedUpdate()
		{
		}
	}
}
