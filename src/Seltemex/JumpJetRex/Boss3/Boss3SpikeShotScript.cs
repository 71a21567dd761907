/*
 * Fires its child spikes once on Start. Each spike is pushed along its own z rotation with a 0.02
 * impulse and detached, then this container destroys itself and the spikes fly free.
 */
using UnityEngine;

namespace Seltemex.JumpJetRex.Boss3
{
    public class Boss3SpikeShotScript : MonoBehaviour
    {
        LauncherBulletScript[] spikes;

        void Start ()
        {
            spikes = GetComponentsInChildren<LauncherBulletScript>();
            ShootSpikes();
		}

        void Enable()
        {
            ShootSpikes();
        }

        public void ShootSpikes()
        {
            foreach(LauncherBulletScript spike in spikes)
            {
                var direction = Quaternion.AngleAxis(spike.transform.eulerAngles.z, Vector3.forward) * Vector3.right;
                spike.GetComponent<Rigidbody2D>().AddForce(direction*0.02f, ForceMode2D.Impulse);
                // Detaching first keeps the spikes alive when the container is destroyed.
                spike.transform.parent = null;
            }

            spikes = null;
            Destroy(gameObject);
        }
	}
}
