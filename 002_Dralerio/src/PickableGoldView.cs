/*
 * Displays a pickable gold reward and punches its images in when spawned. When returned to the
 * pool during a level, it plays a particle and a sound at its last position.
 */
using DarkTonic.MasterAudio;
using DG.Tweening;
using Entitas;
using Dralerio.Component.Wave;
using Dralerio.LevelDesign;
using Dralerio.Views;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(EntityLink))]
public class PickableGoldView : MonoBehaviour, IPickableGoldVisualHandler, IFastPoolItem
{
    public Image MainImage;
    public Image ExtraImage;
    public Image TipImage;

    [Header("Sound")]
    [SoundGroupAttribute] public string PickSound;

    private Vector3 _cachedPosition;

    public void OnPickableGoldChanged(Entity entity)
    {
        PickableGoldComponent pickable = entity.pickableGold;

        // The extra coin image appears from 20 gold upward.
        ExtraImage.enabled = pickable.Gold > 19;

        TipImage.enabled = pickable.Tip > 0f;
    }

    public void OnFastInstantiate()
    {
        Vector3 punch = 1f*Vector3.one;

        MainImage.transform.DOPunchScale(punch, 0.5f, 3);
        ExtraImage.transform.DOPunchScale(punch, 0.5f, 3);
        TipImage.transform.DOPunchScale(punch, 0.5f, 3);
    }

    private void Update()
    {
        // Recorded every frame so the pickup effect can spawn where the image last was.
        _cachedPosition = MainImage.transform.position;
    }

    public void OnFastDestroy()
    {
        // Skips the effects when the gameplay pool or its level is gone.
        if (Pools.sharedInstance.gameplay == null || !Pools.sharedInstance.gameplay.hasLevel)
            return;

        PrefabRepository.Instance.GoldParticle.FastInstantiate(_cachedPosition, Quaternion.identity);
        MasterAudio.PlaySoundAndForget(PickSound, 0.5f);
    }
}
