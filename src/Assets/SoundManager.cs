/*
 * Singleton component that starts its serialized background-music AudioSource playing once the
 * base class's LateAwake step has run.
 */
using Assets.Scripts;
using UnityEngine;

namespace Assets
{
    class SoundManager: UnitySingleton<SoundManager>
    {
        [SerializeField] private AudioSource _backgroundMusic;

        protected override void LateAwake()
        {
            base.LateAwake();

            _backgroundMusic.Play();
        }
    }
}
