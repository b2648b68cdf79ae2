/*
 * Shows one farm spot's version for the current environment: while enabled, ShowFarm listens for
 * ChangeEnv, turns on the objects and applies the textures of each infos entry matching the new
 * env, and turns off objects of the other entries.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class FarmItem : MonoBehaviour
{
	public int lv;     //等级
	[SerializeField]
	private Constants.EnvType nowEnv;
	public List<Constants.FarmInfo> infos;
	public void OnEnable()
	{
		MonoSingleton<EventCenter>.Instance.AddEvent(EventCenter.EventKey.ChangeEnv, ShowFarm);
	}
	public void OnDisable()
	{
		MonoSingleton<EventCenter>.Instance.DelEvent(EventCenter.EventKey.ChangeEnv, ShowFarm);
	}


	//同个位置取不同的数据显示修改贴图
	public void ShowFarm(object env)
	{

		if (env == null) { return; }

		UnityEngine.Debug.Log(env);
		// Events repeating the current env are ignored, so nothing changes if the serialized
		// nowEnv already equals the first env sent.
		if (nowEnv == (Constants.EnvType)env) { return; }
		nowEnv = (Constants.EnvType)env;
		foreach (var item in infos)
		{
			if (env != null && item.env == (Constants.EnvType)env)
			{
				//根据env设置
				//set mat
				foreach (var obj in item.objs)
				{
					obj.SetActive(true);
				}
				foreach (var matInfo in item.matInfos)
				{
					matInfo.mat.mainTexture = matInfo.tex;
				}
				//开启显示
			}
			else
			{
				//关闭版块
				//关闭显示
				foreach (var obj in item.objs)
				{
					UnityEngine.Debug.Log("obj:" + gameObject.name + obj);
					obj.SetActive(false);
				}
			}

		}
	}
}
