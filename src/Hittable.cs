/*
 * Receives hits for characters and training dummies. CustomUpdate refreshes myHitCenter from the
 * character's first input joint or from the dummy's body. Hit and BlockedHit place effects between
 * the hitter and that center. Hit subtracts damage, spawns impact effects and a damage marker, and
 * then, for a character, freezes it, pushes it, may kick it, decides death and plays sounds; a
 * dummy is frozen and given a small velocity. BlockedHit does the effects and a light push without
 * changing HP. Store adds the component to GameManager.hittables and creates the list if needed.
 */
using System.Collections.Generic;
using UnityEngine;

public class Hittable : MonoBehaviour
{
    public enum HittableType { Character, Dummy };
    public HittableType myHittableType;

    [HideInInspector]
    public CharacterMotor myCharacterMotor;
    [HideInInspector]
    public DummyScript myDummyScript;
    [HideInInspector]
    public CharacterMotor characterHitBy;

    /// <summary>
    /// Updated only in CustomUpdate, so it is stale unless that runs before a hit.
    /// </summary>
    [HideInInspector]
    public Vector3 myHitCenter;
    /// <summary>
    /// Push direction for non-stun hits and blocks; this file only reads it.
    /// </summary>
    [HideInInspector]
    public Vector3 myHitDir;

    [HideInInspector]
    public int hpMax;
    [HideInInspector]
    public int hpCur;

    public void CustomUpdate()
    {
        switch (myHittableType)
        {
            case HittableType.Character:
            {
                if(myCharacterMotor != null)
                {
                    myHitCenter = myCharacterMotor.inputJointMotors[0].myTransform.position;
                }
            }
            break;

            case HittableType.Dummy:
            {
                if (myDummyScript != null)
                {
                    myHitCenter = myDummyScript.bodyTransform.position;
                }
            }
            break;
        }
    }

    public void Store()
    {
        if (GameManager.instance != null)
        {
            if(GameManager.instance.hittables == null)
            {
                GameManager.instance.hittables = new List<Hittable>();
            }

            GameManager.instance.hittables.Add(this);
        }
    }

    public void Hit(Transform _hitBy, int _damage, bool _stun, CharacterMotor _characterHitBy, bool _kick, bool _spawnParticles)
    {
        // No clamp: HP can go below zero, and zero or negative damage leaves it unchanged or
        // raises it.
        hpCur -= _damage;

        bool dead = hpCur <= 0;

        // With a null _hitBy the fallback reads myCharacterMotor, so dummy hits need a non-null
        // _hitBy.
        Transform baseT = _hitBy != null ? _hitBy : myCharacterMotor.inputJointMotors[0].myTransform;

        Vector3 pLerp0 = baseT.position;
        Vector3 pLerp1 = myHitCenter;

        // Effect point is worked out from the hitter toward myHitCenter, with 0.875 of the gap
        // passed as the distance.
        Vector3 pLerp = BasicFunctions.LerpByDistance(pLerp0, pLerp1, Vector3.Distance(pLerp0, pLerp1) * 0.875f);

        if(_spawnParticles)
        {
            float whiteOrbScale = dead ? 0.75f : 0.475f;

            PrefabManager.instance.SpawnPrefabAsGameObject(PrefabManager.instance.whiteOrbPrefabs[0], pLerp, Quaternion.identity, whiteOrbScale);

            float impactParticlesScale = dead ? 0.325f : 0.25f;

            PrefabManager.instance.SpawnPrefabAsGameObject(PrefabManager.instance.impactParticlesPrefabs[0], pLerp, Quaternion.LookRotation(baseT.forward), impactParticlesScale);
        }

        // Damage markers and the player's hit-counter reset happen only for positive damage.
        if (_damage > 0)
        {
            DamageMarker dm = PrefabManager.instance.SpawnPrefabAsGameObject(PrefabManager.instance.damageMarkerPrefabs[0], pLerp, Quaternion.identity, 1).GetComponent<DamageMarker>();

            if (dm != null)
            {
                // The marker is pushed up by 0.5 plus a random ±0.25 along the hitter's forward.
                Vector3 force = Vector3.up * 0.5f;

                float randomForceHoriDist = 0.25f;
                force += baseT.forward * Random.Range(-randomForceHoriDist, randomForceHoriDist);

                dm.AddForce(force, 0.75f);
                dm.myDamage = _damage;
            }

            if(myCharacterMotor != null && myCharacterMotor.playerControlled)
            {
                GameManager.instance.playerHitCounter = 0;
            }
        }

        switch (myHittableType)
        {
            case HittableType.Character:
            {
                if(myCharacterMotor != null)
                {                    
                    if(!dead)
                    {
                        // Uses dead from before the ginseng override below, so a lethal hit on a
                        // protected player skips this freeze.
                        myCharacterMotor.Freeze(GameManager.instance.freezeOnHitDur);
                    }

                    if(_stun)
                    {
                        // A stun pushes the character opposite its own facing at speed 40; a
                        // dodging Fly drops that to 8 and a dodging Wasp to 4.
                        myCharacterMotor.GetStunned(70);

                        Vector3 pushAway = -myCharacterMotor.inputJointMotors[0].myTransform.forward;
                        float pushSpeed = 40;

                        if(myCharacterMotor.myCharacterType == CharacterMotor.CharacterType.Fly)
                        {
                            if(myCharacterMotor.inDodge)
                            {
                                pushSpeed = 8;
                            }
                        }

                        if (myCharacterMotor.myCharacterType == CharacterMotor.CharacterType.Wasp)
                        {
                            if (myCharacterMotor.inDodge)
                            {
                                pushSpeed = 4;
                            }
                        }

                        myCharacterMotor.ApplyExternalForce(pushAway, pushSpeed);
                    }
                    else
                    {
                        // A hit without stun pushes along myHitDir at 10, or 3.25 for a dodging
                        // Fly and 2.25 for a dodging Wasp.
                        Vector3 extForceDir = myHitDir;
                        float extForceSpeed = 10;

                        if (myCharacterMotor.myCharacterType == CharacterMotor.CharacterType.Fly)
                        {
                            if (myCharacterMotor.inDodge)
                            {
                                extForceSpeed = 3.25f;
                            }
                        }

                        if (myCharacterMotor.myCharacterType == CharacterMotor.CharacterType.Wasp)
                        {
                            if (myCharacterMotor.inDodge)
                            {
                                extForceSpeed = 2.25f;
                            }
                        }

                        myCharacterMotor.ApplyExternalForce(extForceDir, extForceSpeed);
                    }

                    if(_kick)
                    {
                        // Kick uses a negative speed along the character's facing: -10, or -3.25
                        // for a dodging Fly and -2 for a dodging Wasp.
                        Vector3 kickDir = myCharacterMotor.inputJointMotors[0].myTransform.forward;
                        float kickSpeed = -10;

                        if (myCharacterMotor.myCharacterType == CharacterMotor.CharacterType.Fly)
                        {
                            if (myCharacterMotor.inDodge)
                            {
                                kickSpeed = -3.25f;
                            }
                        }

                        if (myCharacterMotor.myCharacterType == CharacterMotor.CharacterType.Wasp)
                        {
                            if (myCharacterMotor.inDodge)
                            {
                                kickSpeed = -2;
                            }
                        }

                        myCharacterMotor.ApplyExternalForceSlow(kickDir, kickSpeed);
                    }

                    if(myCharacterMotor.playerControlled)
                    {
                        // The player cannot die while playerGrabbedGinseng is set; from here on a
                        // lethal hit plays the normal hit sound.
                        if(GameManager.instance.playerGrabbedGinseng)
                        {
                            dead = false;
                        }
                    }

                    if (dead)
                    {
                        myCharacterMotor.SetDead(_characterHitBy, true, false, Vector3.zero, Vector3.zero, false);
                    }

                    if (myCharacterMotor.playerControlled)
                    {
                        if (myCharacterMotor.myHealthBar != null)
                        {
                            // Resets the player's health-bar counter on any hit, including hits
                            // that do no damage.
                            myCharacterMotor.myHealthBar.updateOldValueCounter = 0;
                        }
                    }

                    if (_damage > 0)
                    {
                        AudioManager.instance.PlaySound(myCharacterMotor.myCombatAudioSource, BasicFunctions.PickRandomAudioClipFromArray(AudioManager.instance.weaponHitClips0), 0.6f, 0.9f, 0.45f, 0.5f, myCharacterMotor.pitchAdd);

                        if (!dead)
                        {
                            AudioManager.instance.PlaySound(myCharacterMotor.myGeneralAudioSource, BasicFunctions.PickRandomAudioClipFromArray(AudioManager.instance.characterHitClips0), 0.9f, 1.2f, 0.325f, 0.375f, myCharacterMotor.pitchAdd);
                        }
                        else
                        {
                            AudioManager.instance.PlaySound(myCharacterMotor.myGeneralAudioSource, BasicFunctions.PickRandomAudioClipFromArray(AudioManager.instance.characterDefeatedClips0), 0.9f, 1.2f, 0.425f, 0.475f, myCharacterMotor.pitchAdd);
                        }
                    }
                }
            }
            break;
            
            case HittableType.Dummy:
            {
                if (myDummyScript != null)
                {
                    // Dummies always freeze and get a small velocity along myHitDir; they have no
                    // death or sound handling here.
                    myDummyScript.Freeze(GameManager.instance.freezeOnHitDur);

                    Vector3 extForceDir = myHitDir;
                    float extForceSpeed = 0.025f;
                    myDummyScript.ApplyExternalVelocity(extForceDir, extForceSpeed);
                }
            }
            break;
        }
    }

    /// <summary>
    /// Does not change HP and uses _hitBy without a null fallback, so _hitBy must be set.
    /// </summary>
    public void BlockedHit(Transform _hitBy, int _damage)
    {
        Vector3 pLerp0 = _hitBy.position;
        Vector3 pLerp1 = myHitCenter;

        // The effect point is computed at half the gap before the center is flattened below, so it
        // keeps its height.
        Vector3 pLerp = BasicFunctions.LerpByDistance(pLerp0, pLerp1, Vector3.Distance(pLerp0, pLerp1) * 0.5f);

        pLerp1.y = pLerp0.y;
        // Horizontal direction from the center back to the hitter; when they line up vertically it
        // is zero and the particles face straight up.
        Vector3 pLerpNormalDir = (pLerp0 - pLerp1).normalized;

        PrefabManager.instance.SpawnPrefabAsGameObject(PrefabManager.instance.whiteOrbPrefabs[0], pLerp, Quaternion.identity, 0.375f);
        // Adding up to a unit direction tilts the particles 45 degrees upward; the 0.5 factor does
        // not change the rotation.
        PrefabManager.instance.SpawnPrefabAsGameObject(PrefabManager.instance.impactParticlesPrefabs[0], pLerp, Quaternion.LookRotation((pLerpNormalDir + Vector3.up) * 0.5f), 0.25f);

        switch (myHittableType)
        {
            case HittableType.Character:
            {
                if(myCharacterMotor != null)
                {
                    // A blocked character freezes and gets a push of 1 along myHitDir, much weaker
                    // than a landed hit.
                    myCharacterMotor.Freeze(GameManager.instance.freezeOnHitDur);

                    Vector3 extForceDir = myHitDir;
                    float extForceSpeed = 1f;
                    myCharacterMotor.ApplyExternalForce(extForceDir, extForceSpeed);
                    
                }
            }
            break;

            case HittableType.Dummy:
            {
                if (myDummyScript != null)
                {
                    myDummyScript.Freeze(GameManager.instance.freezeOnHitDur);

                    Vector3 extForceDir = myHitDir;
                    float extForceSpeed = 0.025f;
                    myDummyScript.ApplyExternalVelocity(extForceDir, extForceSpeed);
                }
            }
            break;
        }
    }
}
