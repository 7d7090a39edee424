/*
 * Finishes work on every level object named tree whose current stage is inactive, passing null as
 * the worker.
 */
using UnityEngine;

namespace game
{
public class GrowUpTree : MonoBehaviour
{
    
    public void grow()
    {
        foreach (CUniversalObject el in CLevelController.Instance.objects_list)
        {
            if (el.Name != "tree") continue;
            if (el.config.getCurrentStage().StageName != "inactive") continue;
            el.finishWorking(null);
        }
    }
}

}
