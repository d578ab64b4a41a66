/*
 * Runs a scripted fight between the two A models for GameManager. StartFight picks who strikes
 * first and how many rounds there are, then starts FightProgress. FightProgress plays both
 * openings, alternates attacks, shrinks the loser to zero and spawns an effect at its parent.
 * CloseFight stops the coroutine and restores the loser.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Linq;

public class RoleFightCtrl : MonoBehaviour
{
    private PlayIdle[] fighters;
    private int randRound;
    private int attackOne;
    private int defOne;
    private GameObject _Eff;
    private int Death;
    public void StartFight()
    {
        // The integer Random.Range excludes its maximum, so attackOne is 0 or 1 and randRound is 3
        // or 4.
        attackOne = UnityEngine.Random.Range(0, 2);
        defOne = 1 - attackOne;
        randRound = UnityEngine.Random.Range(3, 5);
        RoleList[] _go = GameGlobalDate.CardListA.Values.ToArray();
        fighters = new PlayIdle[2] { _go[0].target.GetComponent<PlayIdle>(), _go[1].target.GetComponent<PlayIdle>() };
        StartCoroutine(FightProgress());
    }
    IEnumerator FightProgress()
    {
        for (int i = 0; i < 2; i++)
        {
            // Triggers each model's opening effect and sets ACT2 back to its default wrap mode, so
            // one attack clip plays once.
            fighters[i].Bx_Model[0].aniObjects[0].GetComponent<Particles_ShortTimeCtrl>().chack = true;
            fighters[i].Bx_Model[0].aniModel.animation["ACT2"].wrapMode = WrapMode.Default;
        }
        // The wait uses only fighter 0's "opening" length for both models.
        yield return new WaitForSeconds(fighters[0].Bx_Model[0].aniModel.animation["opening"].length);

        // Runs randRound + 1 attacks, alternating by list index and starting from attackOne.
        for (int z = 0; z <= randRound; z++)
        {
            fighters[(z + attackOne) % 2].Bx_Model[0].aniObjects[3].GetComponent<Particles_ShortTimeCtrl>().chack = true;

            yield return new WaitForSeconds(fighters[(z + attackOne) % 2].Bx_Model[0].aniModel.animation["ACT2"].length);
        }
        // The model that did not strike last dies. Example: attackOne 0 and randRound 3 give four
        // attacks, last by index 1, so index 0 dies.
        Death = (randRound + 1 + attackOne) % 2;
        // Hidden by zero scale rather than deactivation; GameManager and CloseFight set it back to
        // one.
        fighters[Death].transform.localScale = Vector3.zero;
        _Eff = (GameObject)Instantiate(Resources.Load("Eff/BZ"));
        _Eff.transform.parent = fighters[Death].transform.parent;
        _Eff.transform.localPosition = Vector3.zero;
        _Eff.transform.localRotation = Quaternion.identity;
        _Eff.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Also used when GameManager ends a fight early. Death then keeps its previous value, so the
    /// model at that index is restored and its animation stopped.
    /// </summary>
    public void CloseFight()
    {
        // Death defaults to 0, and fighters is null until the first StartFight.
        if (fighters[Death] != null)
        {
            fighters[Death].Bx_Model[0].aniModel.animation.Stop();
            Destroy(_Eff);
            fighters[Death].transform.localScale = Vector3.one;
        }
        StopAllCoroutines();
    }
}
