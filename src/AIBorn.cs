/*
 * Spawns pooled AI vehicles onto a Curvy spline. InitBorn fills a non-train spline with vehicles
 * at random spacing. Update adds one at the spline start each time the accumulated timer reaches
 * creatAITime, and stops once the game state is GameEnd. CreateAI picks a prefab name and spawns
 * it from UserInfo.spawnAIPool. It then resets the vehicle's CurvyAI and Rigidbody for this
 * spline, rerolls the next interval and, for trains, fires the warning prop.
 */
using FluffyUnderware.Curvy;
using FluffyUnderware.Curvy.Controllers;
using PathologicalGames;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class AIBorn : MonoBehaviour {
    [Header("是否火车")]
    public bool isTrain;
    [Header("火车提示物体")]
    public GameObject trainTip;
    [Header("是否使用统一的出生点的速度")]
    public bool isSpeed = true;
    [Header("出生点的统一的速度")]
    public float speed = 10f;
    [Header("路线")]
    public CurvySpline spline;
    [Header("出生随机时间")]
    public Vector2 bornTimeRange = new Vector2(1, 3);
    [Header("出的怪")]
    public List<Transform> aiCars;
    /// <summary>
    /// 创建怪物间隔时间
    /// </summary>
    public float creatAITime = 1;
    private float times = 0;
    void Start () {
		
	}
    /// <summary>
    /// 出生点初始化生成怪物
    /// </summary>
    public void InitBorn() {
        // Total spline length, found by converting the end parameter 1 into a distance.
        float totalDis = spline.TFToDistance(1, CurvyClamping.Clamp);
        float initDis = 0;
        if (!isTrain)
        {
            while (initDis < totalDis)
            {
                CreateAI(initDis);
                // Gaps are 12 times the time range. With (1, 3), vehicles sit 12 to 36 units
                // apart, so a 100-unit spline gets a spawn at 0 and more until the distance passes
                // 100.
                initDis += UnityEngine.Random.Range(12 * bornTimeRange.x, 12 * bornTimeRange.y);
            }
        }
    }
    void Update () {
        if (DataInst<UserInfo>.Inst.curGameState == UserInfo.GameState.GameEnd)
        {
            return;
        }
        times += Time.deltaTime;
        if (times >= creatAITime) {
            CreateAI();
            times = 0;
        }
	}


    /// <summary>
    /// 生成怪物
    /// </summary>
    private void CreateAI(float createDis = 0) {
        // Every spawn, including those from InitBorn, rerolls the next interval within
        // bornTimeRange, so the Inspector value of creatAITime matters only until the first
        // CreateAI call.
        creatAITime = UnityEngine.Random.Range(bornTimeRange.x, bornTimeRange.y);
        Transform temp;
        if (aiCars.Count == 0)
        {
            if (isTrain)
            {
                temp = UserInfo.spawnAIPool.Spawn(UserInfo.trainsNames[UnityEngine.Random.Range(0, UserInfo.trainsNames.Count)]);
            }
            else
            {
                temp = UserInfo.spawnAIPool.Spawn(UserInfo.carsNames[UnityEngine.Random.Range(0, UserInfo.carsNames.Count)]);
            }
        }
        else
        {
            temp = UserInfo.spawnAIPool.Spawn((aiCars[UnityEngine.Random.Range(0, aiCars.Count)]).name);
        }
        
        temp.transform.position = spline.InterpolateByDistance(createDis);
        // A spawned instance may be a reused one, so every field the AI relies on is set again on
        // each spawn.
        CurvyAI curvyAI = temp.GetComponent<CurvyAI>();
        curvyAI.enabled = true;
        temp.GetComponent<Rigidbody>().isKinematic = false;
        curvyAI.isCollider = false;
        curvyAI.spline = spline;
        curvyAI.dis = createDis;
        curvyAI.aiBorn = this;
        if (isSpeed)
        {
            curvyAI.Speed = speed;
        }
        else
        {
            curvyAI.Speed = curvyAI.defaultSeed;
        }
        //如果是火车还有出生点有个提示的物体
        if (isTrain)
        {
            trainTip.GetComponent<Animator>().SetTrigger("RedLightOn");
            if (trainTip.GetComponent<TrainTip>() == null)
            {
                trainTip.AddComponent<TrainTip>();
            }
            trainTip.GetComponent<TrainTip>().PlayerTrainTip();
        }
    }

}
