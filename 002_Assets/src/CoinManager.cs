/*
 * Animates bursts of coins and pennies, plus single bluff coins, between points on the game screen
 * and reports their end through promises. The public CoinExplosion stores a Deferred, the total
 * count and an origin offset in fields, then calls the lower overload. That overload copies those
 * fields into locals, spawns a short explosion effect and starts one delayed Bezier flight per
 * coin. Each flight, run by the Move coroutine, despawns its coin, plays a sound, schedules the
 * per-kind action and counts a landing. The promise resolves one second after the last landing, or
 * after the effect when there is nothing to fly.
 */
using Promises;
using System.Collections;
using garvoVo.Logic.BDD.Model;
using Assets.Scripts.GameScreen;
using Assets.Scripts.Shared;
using UnityEngine;

public class CoinManager : zfMonoBehaviourSingleton<CoinManager> {
    public Transform localCoinTarget;
    public Transform localPennyTarget;
    public Transform remoteCoinTarget;
    public Transform remotePennyTarget;
    public Transform remoteCardSpawner;
    /// <summary>
    /// Distance from the start point to each flight's Bezier control point.
    /// </summary>
    public float Radius;
    /// <summary>
    /// Flight progress per second, so a flight lasts about 1/speed seconds; speed 2 gives half a
    /// second.
    /// </summary>
    public float speed;
    /// <summary>
    /// Scale a coin reaches at the end of its flight, blended in through curve.
    /// </summary>
    public float size;
    /// <summary>
    /// Maps linear flight progress from 0 to 1 onto both the Bezier parameter and the scale blend.
    /// </summary>
    public AnimationCurve curve;

    public GameObject Coin;
    public GameObject Penny;

    /// <summary>
    /// Offset added to the explosion's start point. It is kept in a field because only the public
    /// overload receives it.
    /// </summary>
    private Vector3 originOffset;
    /// <summary>
    /// Hands a new explosion its promise and coin count; the coins of an earlier explosion still
    /// count towards the earlier promise.
    /// </summary>
    public Promise CoinExplosion(int coins, int pennies, Transform origin, bool isLocal, System.Action coinAction, System.Action pennyAction, Vector3 originOffset) {
        var def = new Deferred();

        currentDef = def;
        // Coins and pennies share one count, so 3 coins and 2 pennies resolve after the fifth
        // landing.
        currentCoinCount = coins + pennies;
        this.originOffset = originOffset;
        // Local explosions fly to the local targets, and remote ones fly to the remote targets.
        CoinExplosion(coins, pennies, origin, isLocal? localCoinTarget : remoteCoinTarget, isLocal ? localPennyTarget : remotePennyTarget, coinAction, pennyAction, isLocal);

        return def.Promise();
    }

    private Deferred currentDef;
    private int currentCoinCount;

	public void CoinExplosion(int coinAmount, int pennyAmount, Transform startTarget, Transform coinEndTarget, Transform pennyEndTarget, System.Action coinAction, System.Action pennyAction, bool isLocal)
	{
        // This explosion's own promise and count, which a later explosion does not change.
        Deferred def = currentDef;
        int coinCount = currentCoinCount;
        int landed = 0;
        // Every coin and penny calls this once when its flight ends. The threshold is met only at
        // the last landing, and the promise resolves one second after that.
        System.Action coinLanded = () => {
            if (++landed >= coinCount) {
                Run.After(1.0f, () => { def.Resolve(); });
            }
        };
        // The effect is placed at the start target with zero local position, then reparented to
        // the movement layer with its world position kept, and finally shifted by the offset.
        var fx = TrashMan.spawn(Prefabholder.Instance.fxBohnusExplosion);
        fx.transform.SetParent(startTarget);
        fx.transform.localPosition = Vector3.zero;
        fx.transform.localScale = Vector3.one;
        fx.transform.localEulerAngles = Vector3.up * 180.0f;
        fx.transform.SetParent(MovementLayerManager.Instance.transform);
        fx.transform.position += originOffset;
        SoundManager.Instance.Play("Explosion");

        // The effect lives for one second. With nothing to fly, this is also where the promise
        // resolves, because coinLanded is never called.
        Run.After(1.0f, () => {
            TrashMan.despawn(fx);
            if (coinCount == 0) {
                def.Resolve();
            }
        });

        // End positions are read once here, so targets that move during the flight are not
        // followed.
        Vector3 startPos = startTarget.position + originOffset;
        Vector3 coinEndPos = coinEndTarget.position;
        Vector3 pennyEndPos = pennyEndTarget.position;

        for (int i = 0; i < coinAmount; i++) {
            // The fraction sets the control point's angle on the circle. The divisor is the coin
            // count, or a random value up to 10 if that is larger: with 4 coins and a random 3,
            // the first coin gets 1/4 of a turn, while a random 8 gives it 1/8.
            Vector3 controlPos = GetCirclePoint(startPos, Radius, ((i + 1) / Mathf.Max(coinAmount, UnityEngine.Random.value * 10)), isLocal);
            var agent = TrashMan.spawn(Coin, startPos);
            agent.transform.SetParent(MovementLayerManager.Instance.transform);
            // Zero scale hides the coin until its random start delay of 0.01 to 0.51 seconds runs
            // out and Move shows it.
            agent.transform.localScale = Vector3.zero;
            Transform t = agent.transform;

            var duration = UnityEngine.Random.value * 0.5f + 0.01f;

            Run.After(duration, () => {
                StartCoroutine(Move(t, startPos, controlPos, coinEndPos, coinAction, coinLanded));
            });
        }
        for (int i = 0; i < pennyAmount; i++) {
            Vector3 controlPos = GetCirclePoint(startPos, Radius, ((i + 1) / Mathf.Max(pennyAmount, UnityEngine.Random.value * 10)), isLocal);
            var agent = TrashMan.spawn(Penny, startPos);
            agent.transform.SetParent(MovementLayerManager.Instance.transform);
            agent.transform.localScale = Vector3.zero;
            Transform t = agent.transform;

            var duration = UnityEngine.Random.value * 0.5f + 0.01f;

            Run.After(duration, () => {
                StartCoroutine(Move(t, startPos, controlPos, pennyEndPos, pennyAction, coinLanded));
            });
        }
	}


    private Vector3 GetCirclePoint(Vector3 center, float radius, float angleAmount, bool isLocal) {
        // Remote explosions run the angle the other way round the circle: fraction 0.25 gives 90
        // degrees locally and 270 degrees remotely.
        float point = Mathf.Lerp(0, Mathf.PI * 2f, isLocal ? angleAmount : 1f - angleAmount);

        return new Vector3(center.x + radius * Mathf.Cos(point),
            center.y + radius * Mathf.Sin(point), center.z);
    }

    /// <summary>
    /// A quadratic Bezier built from two nested lerps. At t = 0.5 the point is a quarter start,
    /// half control and a quarter end.
    /// </summary>
    private Vector3 LerpBezierPosition(Vector3 start, Vector3 end, Vector3 control, float t) {
        Vector3 a = Vector3.Lerp(start, control, t);
        Vector3 b = Vector3.Lerp(control, end, t);
        return Vector3.Lerp(a, b, t);
    }

    private IEnumerator Move(Transform entity, Vector3 startPos, Vector3 controlPos, Vector3 endPos, System.Action finishAction, System.Action landedAction) {
        float timer = 0f;
        entity.transform.localScale = Vector3.one;
        while (timer < 1f) {
            // Progress grows with frame time scaled by speed, and curve shapes both the path
            // position and the scale.
            timer += Time.deltaTime * speed;
            entity.transform.position = LerpBezierPosition(startPos, endPos, controlPos, curve.Evaluate(timer));
            entity.transform.localScale = Vector3.Lerp(Vector3.one, Vector3.one * size, curve.Evaluate(timer));
            yield return 0;
        }
        TrashMan.despawn(entity.gameObject);
        SoundManager.Instance.Play("Goldcoin");
        // The per-kind action is scheduled through Run.After with zero delay rather than run
        // inline, while the landing count updates at once.
        if (finishAction != null) {
            Run.After(0f, finishAction);
        }

        if (landedAction != null) {
            landedAction();
        }
    }

    /// <summary>
    /// The card is parented at the remote spawner with zero scale, so it stays invisible until the
    /// caller scales it up.
    /// </summary>
    public Transform SpawnCard(BeanType cardType) {
        var go = TrashMan.spawn(Prefabholder.Instance.GetCardPrefab((int)cardType));
        go.transform.SetParent(remoteCardSpawner);
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.zero;
        return go.transform;
    }



    /// <summary>
    /// One coin flies from the bluffing side's target to the other side, arcing through the
    /// parent's position. 100 points are removed from the bluffer at once and added to the other
    /// side when the coin lands, which also resolves the promise.
    /// </summary>
    public Promise Bluff(bool isLocal) {
        var def = new Deferred();
        var center = transform.parent.position;
        var start = isLocal ? localCoinTarget.position : remoteCoinTarget.position;
        var end = isLocal ? remoteCoinTarget.position : localCoinTarget.position;
        var go = TrashMan.spawn(Coin, start);
        go.transform.SetParent(MovementLayerManager.Instance.transform);
        go.transform.localScale = Vector3.zero;
        MainGameScreenManager.Instance.RemoveScore(isLocal, 100);
        StartCoroutine(Move(go.transform, start, center, end, () => {
            MainGameScreenManager.Instance.AddScore(!isLocal, 100);
            def.Resolve();
        }, null));
        return def.Promise();
    }

}
