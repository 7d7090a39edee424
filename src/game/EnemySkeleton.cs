/*
 * Replaces enemy removal with a death sequence: it swaps the normal image for the death image and
 * shows the body opaque for one second. It then fades the body's alpha through a lerp, and after
 * three more seconds restores the images, hides the enemy and hands it to the enemy controller.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace game
{
public class EnemySkeleton : CEnemy
{
    protected override IEnumerator destroyEnemy()
    {
        GameObject image = CommonIncludes.getChildGameObject(this.gameObject, "image");
        GameObject image_death = CommonIncludes.getChildGameObject(this.gameObject, "image_death");
        image.SetActive(false);
        image_death.SetActive(true);        

        SkinnedMeshRenderer death_body = transform.Find("image_death").Find("body").GetComponent<SkinnedMeshRenderer>();
        death_body.material.color = new Color(1f, 1f, 1f, 1f);
        yield return new WaitForSeconds(1f);
        
        // The fade runs as its own coroutine, so the waits in this sequence keep going while it
        // does.
        StartCoroutine(CommonIncludes.universalTimeLerp(1f, 0f, 2f, delegate (float v) {
            death_body.material.color = new Color(1f, 1f, 1f, v);
        }));

        // The three-second wait outlasts the two-second fade before the images are reset.
        yield return new WaitForSeconds(3f);
        
        StateMashine.SetTrigger(trigerStop);
        image.SetActive(true);
        image_death.SetActive(false);
        setVisible(false);

        CEnemyController.Instance.destroyEnemy(this);
    }
}
}
