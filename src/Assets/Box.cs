/*
 * Drops a box from its spawn height with constant downward acceleration each frame. When it
 * reaches y = 0 it is clamped there and its cell is recorded in the shared PlayField grid.
 */
using UnityEngine;

public class Box : MonoBehaviour
{
    private PlayField field;

    private Vector3 velocity;

    public int health;

    // Start is called before the first frame update
    private void Start()
    {
        field = FindObjectOfType<PlayField>();
        velocity = Vector3.zero;
        health = 1;
    }

    // Update is called once per frame
    private void Update()
    {
        if (transform.position.y > 0.0f)
        {
            velocity.y -= 9.807f * Time.deltaTime;
            transform.position += velocity * Time.deltaTime;
            if (transform.position.y < 0.0f)
            {
                transform.position = new Vector3(transform.position.x, 0.0f, transform.position.z);
                velocity.y = 0.0f;


                // The cell is marked only on landing, so a box that is still falling does not
                // count for the player's IsBox check.
                field.SetBox((int)transform.position.x, (int)transform.position.z);
            }
        }
    }
}
