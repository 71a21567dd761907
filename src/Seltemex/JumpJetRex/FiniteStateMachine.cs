using System.Collections.Generic;

namespace Seltemex.JumpJetRex
{
	/// <summary>
	/// Runs one registered state of an entity at a time; the owner forwards Update and FixedUpdate.
	/// </summary>
	public class FiniteStateMachine<TEntity, TId>
	{
		readonly TEntity entity;
		readonly Dictionary<TId, FSMState<TEntity, TId>> states = new Dictionary<TId, FSMState<TEntity, TId>>();

		public FiniteStateMachine(TEntity entity)
		{
			this.entity = entity;
		}

		public FSMState<TEntity, TId> CurrentState { get; private set; }

		public void Register(FSMState<TEntity, TId> state)
		{
			state.SetEntity(entity);
			states[state.Id] = state;
		}

		/// <summary>
		/// Exits the current state, makes the new one current, then enters it. Changing to the
		/// current state exits and enters it again. A locked state is left too: the lock is for the
		/// owner's own checks (PlayerApi.SetState), while direct changes such as the closet's
		/// return to Normal must get through. A state may change state again inside its Enter;
		/// the latest change wins.
		/// </summary>
		public void ChangeState(TId id)
		{
			var next = states[id];
			if(CurrentState != null) CurrentState.Exit();
			CurrentState = next;
			next.Enter();
		}

		public void Update()
		{
			if(CurrentState != null) CurrentState.Update();
		}

		public void FixedUpdate()
		{
			if(CurrentState != null) CurrentState.FixedUpdate();
		}
	}
}
