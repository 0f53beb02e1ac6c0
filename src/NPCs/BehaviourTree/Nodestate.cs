/*
 * Three node result values; by declaration order, RUNNING is 0 and FAILURE is 2.
 */
namespace NPCs.BehaviourTree
{
    public enum Nodestate
    {
        RUNNING,
        SUCCESS,
        FAILURE
    }
}
