/*
 * Plays a burst of coin and penny objects that fly from one transform to their target transforms
 * along curved paths. CoinExplosion shows an effect and a sound at the start, then spawns every
 * item there at zero scale and gives it a control point on a circle around the start. After a
 * random delay it runs Move for that item. Move places the item on a quadratic Bezier curve each
 * frame, grows it toward size, then despawns it and schedules that item's callback, so coinAction
 * runs once per coin.
 */
using UnityEngine;
using System.Collections;
using System;
using Assets.Scripts.GameScreen;
using System.Collections.Generic;


public class BezierMover : zfMonoBehaviourSingleton<BezierMover> {
	public float Radius;
	public float speed;
	public float size;
	public AnimationCurve curve;
	public GameObject Coin;
    public GameObject Penny;

    public void CoinExplosion(int coinAmount, int pennyAmount, Transform startTarget, Transform coinEndTarget, Transform pennyEndTarget, Action coinAction, Action pennyAction) {
        var fx = TrashMan.spawn(Prefabholder.Instance.fxBohnusExplosion);

        fx.transform.SetParent(startTarget);
        fx.transform.localPosition = Vector3.zero;
        fx.transform.localScale = Vector3.one;
        fx.transform.localEulerAngles = Vector3.up * 180;

        MonoBehaviourSingleton<SoundManager>.Instance.Play("Explosion");

        Run.After(1, () => TrashMan.despawn(fx));

        for (var i = 0; i < coinAmount; i++) {
			// Fractions i/coinAmount spread the control points evenly around the circle. For 4
			// coins they are 0, 0.25, 0.5 and 0.75, giving angles 0, 90, 180 and 270. A zero
			// amount skips the loop, so no division by zero happens.
			Vector3 controlPos = GetCirclePoint(startTarget.position, Radius, i / (float)coinAmount);
			var prop = TrashMan.spawn(Coin, startTarget.position);
			prop.transform.SetParent(startTarget);
			// Zero scale keeps the item invisible until its delayed Move sets the scale to one.
			prop.transform.localScale = Vector3.zero;
			// Random.value lies in 0..1, so each delay is between 0.01 and 0.51, which staggers
			// the launches.
			float time = UnityEngine.Random.value * 0.5f + 0.01f;
			// prop and controlPos are declared inside the loop body, so each closure captures its
			// own item.
			Run.After(time, () => StartCoroutine(Move(prop.transform, startTarget, controlPos, coinEndTarget, coinAction)));
		}

        for (var i = 0; i < pennyAmount; i++) {
            Vector3 controlPos = GetCirclePoint(startTarget.position, Radius, i / (float)pennyAmount);
            var prop = TrashMan.spawn(Penny, startTarget.position);
            prop.transform.SetParent(startTarget);
            prop.transform.localScale = Vector3.zero;
            float time = UnityEngine.Random.value * 0.5f + 0.01f;
            Run.After(time, () => StartCoroutine(Move(prop.transform, startTarget, controlPos, pennyEndTarget, pennyAction)));
        }
    }

    private Vector3 GetCirclePoint(Vector3 center, float radius, float angleAmount) {
		// angleAmount 0.25 gives 90 degrees, which puts the point at center + (0, radius). The
		// circle lies in the XY plane at the center's z.
		float ang = Mathf.Lerp(0, 360, angleAmount);
		var pos = new Vector3(center.x + radius * Mathf.Cos(ang * Mathf.Deg2Rad),
							  center.y + radius * Mathf.Sin(ang * Mathf.Deg2Rad), center.z);
		return pos;
	}

	/// <summary>
	/// De Casteljau evaluation: at t = 0.5 the result is 0.25·start + 0.5·control + 0.25·end.
	/// </summary>
	private Vector3 LerpBezierPosition(Vector3 start, Vector3 end, Vector3 control, float t) {
		Vector3 mid1 = Vector3.Lerp(start, control, t);
		Vector3 mid2 = Vector3.Lerp(control, end, t);
		Vector3 final = Vector3.Lerp(mid1, mid2, t);
		return final;
	}

    private IEnumerator Move(Transform entity, Transform startTarget, Vector3 controlPos, Transform endTarget, Action finishAction) {
        float timer = 0;
		entity.transform.localScale = Vector3.one;

        while (timer < 1f) {
            // speed must be positive for the loop to end; with speed 2 the flight takes about half
            // a second. The start and end positions are read every frame, so moving targets are
            // followed.
            timer += Time.deltaTime * speed;
            entity.transform.position = LerpBezierPosition(startTarget.position, endTarget.position, controlPos, curve.Evaluate(timer));
            // Vector3.Lerp clamps its t, so the scale stays between one and size.
            entity.transform.localScale = Vector3.Lerp(Vector3.one, Vector3.one * size, curve.Evaluate(timer));
            yield return 0;
		}
        TrashMan.despawn(entity.gameObject);

        if (finishAction != null) {
            Run.After(0, finishAction);
        }
    }
}
