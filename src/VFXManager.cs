/*
 * Shows the scene's effects: an explosion at a position, for a moment.
 */
using UnityEngine;

namespace Util
{
	public class VFXManager : MonoBehaviour
	{
		[SerializeField]
		private GameObject explosion;

		[SerializeField]
		private float explosionDuration = 1f;

		public void Explosion(Vector2 _position)
		{
			GameObject effect = Instantiate(explosion);
			effect.transform.position = _position;
			effect.SetActive(true);
			Destroy(effect, explosionDuration);
		}
	}
}
