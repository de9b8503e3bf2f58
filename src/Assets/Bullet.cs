/*
 * Moves a bullet forward along its own rotation at 24 units per second. Each frame it tests the
 * bullet against every box in PlayField.boxes, using a unit cube centred on each box. A hit lowers
 * the box's health, removes the box through PlayField when health reaches zero, and destroys the
 * bullet. A bullet that leaves the grid area is destroyed too.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{
    private PlayField field;

    // Start is called before the first frame update
    private void Start()
    {
        field = FindObjectOfType<PlayField>();
    }

    // Update is called once per frame
    private void Update()
    {
        transform.position += transform.rotation * Vector3.forward * Time.deltaTime * 24.0f;

        for (int i = 0; i < field.boxes.Count; ++i)
        {
            if (field.boxes[i].transform.position.x - 0.5f < transform.position.x &&
                field.boxes[i].transform.position.x + 0.5f > transform.position.x &&
                field.boxes[i].transform.position.y - 0.5f < transform.position.y &&
                field.boxes[i].transform.position.y + 0.5f > transform.position.y &&
                field.boxes[i].transform.position.z - 0.5f < transform.position.z &&
                field.boxes[i].transform.position.z + 0.5f > transform.position.z)
            {
                var box = field.boxes[i].GetComponentInChildren<Box>();
                box.health--;
                if (box.health <= 0)
                {
                    // removeBox clears the grid cell and shifts the indices of later boxes, so the
                    // loop returns right after the hit.
                    field.removeBox(i);
                }
                Destroy(gameObject);
                return;
            }
        }

        if (transform.position.x < -1.0f ||
            transform.position.x >= field.playFieldSize ||
            transform.position.z < -1.0f ||
            transform.position.z >= field.playFieldSize)
        {
            Destroy(gameObject);
        }
    }
}
