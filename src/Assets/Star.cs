/*
 * Keeps one collectible star on the grid. restart places it on a random free cell at drop height
 * and marks that cell as 5 in PlayField. After a 4-second wait the star falls to y = 0 in the same
 * way as a box. When the player's unit cube overlaps the star's half-unit cube, the score goes up,
 * the cell is cleared and the star is placed again.
 */
using UnityEngine;

public class Star : MonoBehaviour
{
    private PlayField field;
    private Player player;

    private Vector3 velocity;

    float timer = 0.0f;

    // Start is called before the first frame update
    private void Start()
    {
        field = FindObjectOfType<PlayField>();
        player = FindObjectOfType<Player>();

        // Nothing is placed here; placement happens only in restart, which runs on Player's
        // restart and after each pickup.
        timer = 0.0f;
    }

    public void restart()
    {
        Vector3 pos = field.GetRandomTile();
        field.SetStar((int)pos.x, (int)pos.z);
        transform.position = pos;
        velocity = Vector3.zero;
        timer = 4.0f;
    }

    // Update is called once per frame
    private void Update()
    {
        timer -= Time.deltaTime;
        // During the wait the star neither falls nor can be collected.
        if (timer > 0.0f)
        {
            return;
        }

        if (transform.position.y > 0.0f)
        {
            velocity.y -= 9.807f * Time.deltaTime;
            transform.position += velocity * Time.deltaTime;
            if (transform.position.y < 0.0f)
            {
                transform.position = new Vector3(transform.position.x, 0.0f, transform.position.z);
                velocity.y = 0.0f;
            }
        }

        if (player.transform.position.x - 0.5f <= transform.position.x + 0.25f &&
            player.transform.position.x + 0.5f >= transform.position.x - 0.25f &&
            player.transform.position.y - 0.5f <= transform.position.y + 0.25f &&
            player.transform.position.y + 0.5f >= transform.position.y - 0.25f &&
            player.transform.position.z - 0.5f <= transform.position.z + 0.25f &&
            player.transform.position.z + 0.5f >= transform.position.z - 0.25f)
        {
            player.score++;
            field.removeStar((int)transform.position.x, (int)transform.position.z);
            restart();
        }
    }
}
