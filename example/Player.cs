// What physics would report for the player in the example: a contact with the nearest object of a
// tag, and a landing on the floor under the runner. Nothing else moves the runner's body.
using System.Linq;
using UnityEngine;

namespace Example
{
    public static class Player
    {
        public static MainAgent Main => Object.FindObjectOfType<MainAgent>();

        /// <summary>The nearest active object with that tag meets the player: it touches each active
        /// collider of MainAgent's hierarchy, the largest first, while both are still active.</summary>
        public static bool Touch(string tag)
        {
            MainAgent main = Main;
            if (main == null) return false;
            Vector2 at = main.PlayerTransform.position;
            Collider2D target = Object.FindObjectsOfType<Collider2D>().Where(c => c.tag == tag && c.enabled)
                .OrderBy(c => Vector2.Distance(c.transform.position, at)).FirstOrDefault();
            if (target == null) return false;
            foreach (Collider2D own in main.GetComponentsInChildren<Collider2D>().OrderByDescending(c => c.bounds.size.x * c.bounds.size.y))
            {
                if (!target.isActiveAndEnabled) break;
                if (own.isActiveAndEnabled) Host.Contact(own, target);
            }
            return true;
        }

        /// <summary>The runner comes down on the platform under it: vertical velocity 0 and a contact
        /// with that Floor. A floor up to a step above the feet counts, as the runner's body is not
        /// simulated.</summary>
        public static bool Land()
        {
            MainAgent main = Main;
            if (main == null) return false;
            Transform runner = main.PlayerTransform;
            Collider2D body = runner.GetComponent<Collider2D>();
            float x = runner.position.x, feet = body.bounds.min.y;
            Collider2D floor = Object.FindObjectsOfType<Collider2D>()
                .Where(c => c.tag == "Floor" && c.enabled && c.bounds.min.x <= x && x <= c.bounds.max.x && c.bounds.max.y <= feet + 3.5f)
                .OrderByDescending(c => c.bounds.max.y).FirstOrDefault();
            if (floor == null) return false;
            Rigidbody2D rigidBody = runner.GetComponent<Rigidbody2D>();
            if (rigidBody != null) rigidBody.velocity = new Vector2(rigidBody.velocity.x, 0f);
            runner.position += new Vector3(0f, floor.bounds.max.y - feet, 0f);
            Host.Contact(body, floor);
            return true;
        }
    }
}
