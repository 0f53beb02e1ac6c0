using UnityEngine;

public class TriggerFoldAnim : MonoBehaviour
{
    private Animator animator;

    // Start is called before the first frame update
    void Start()
    {
        // Needs an Animator on this object, or pressing space throws in Update.
        animator = GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {
        // Check if the space bar is pressed
        if (Input.GetKeyDown(KeyCode.Space))
        {
            // Trigger the "unfold" animation
            animator.SetTrigger("unfold");
        }
    }
}
