/*
 * On use, destroys any current Climber and Hook objects and spawns this skin's prefabs under
 * GamePlay in their place.
 */
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "Skin", menuName = "ShopItemSkin")]
public class ShopItemSkin : ShopItem
{
    public GameObject ClimberPrefab;
    public GameObject HookPrefab;

    public override void OnUse()
    {
        if(Climber.Instance)
        {
            Destroy(Climber.Instance.gameObject);
        }

        if(Hook.Instance)
        {
            Destroy(Hook.Instance.gameObject);
        }

        // Destroy is deferred to the end of the frame, so the old and new objects exist together
        // briefly.
        Instantiate(ClimberPrefab, new Vector3(0, 0, 5.4f), Quaternion.identity, GamePlay.Instance.transform);
        Instantiate(HookPrefab, Vector3.zero, Quaternion.identity, GamePlay.Instance.transform);
    }
}
