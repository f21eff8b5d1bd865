/*
 * Forwards a click to the avatar manager, passing this element's GameObject.
 */
using UnityEngine;

public class SelectAvatarElement : MonoBehaviour
{
    public void SelectAvatar(){
        SelectAvatarManager.Instance.SetAvatar(gameObject);
    }
}
