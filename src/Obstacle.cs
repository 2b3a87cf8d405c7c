/*
 * Marks level objects that block the hook or the climber. Contacts from both collisions and
 * triggers feed the same handlers, which register a hook overlap with Climber or cancel the hook
 * through RemoveHook.
 */
using UnityEngine;

public class Obstacle : MonoBehaviour
{

    public bool HookGrabbable = true;
    public bool HookPassable = true;
    public bool ClimberPassable = true;     
   
    void OnCollisionEnter(Collision collision) 
    {
        // Solid contacts are routed through the trigger handlers so both kinds of collider behave
        // alike.
        OnTriggerEnter(collision.collider);
    }

    void OnCollisionExit(Collision collision)
    {
        OnTriggerExit(collision.collider);
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.transform == Hook.Instance.transform)
        {
            if (!HookGrabbable) 
            {
                // A non-grabbable obstacle stays registered while the hook overlaps it, so a press
                // in that time fails the grab.
                Climber.Instance.AddHookObstacle(this);
            }
            if (!HookPassable) 
            {
                // A non-passable obstacle cancels the hook at once, and so does the climber
                // touching a non-passable one.
                Climber.Instance.RemoveHook();
            }
        }

        if (other.transform == Climber.Instance.transform && !ClimberPassable)
        {
            Climber.Instance.RemoveHook();
        }

    }
   
    void OnTriggerExit(Collider other)
    {
        if (!HookGrabbable && other.transform == Hook.Instance.transform) 
        {
            Climber.Instance.RemoveHookObstacle(this);
        }
    }
    
}
