/*
 * Keeps a private random sequence on top of Unity's shared generator. Each draw swaps this
 * object's seed into UnityEngine.Random, draws one value, stores the advanced seed back and then
 * restores the global seed, so the global sequence is left where it was.
 */
using System;
using UnityEngine;

using GameLib;

public class ObretiaRandom{
	public ObretiaRandom(){
	}
	public ObretiaRandom(int seed){
		this._rand_seed = seed;
	}
	public void SetRandSeed(int seed)
	{
		this._rand_seed = seed;
	}
	public int GetRandSeed()
	{
		return this._rand_seed;
	}
	public int GetRandVal(int min, int max_minus_one)
	{
		int tmp_seed = UnityEngine.Random.seed;
		UnityEngine.Random.seed  = this._rand_seed;
		// Unity's integer Range excludes its upper bound, so min 0 and max 3 gives 0, 1 or 2.
		int ret = UnityEngine.Random.Range(min,max_minus_one);
		this._rand_seed = UnityEngine.Random.seed;
		UnityEngine.Random.seed  = tmp_seed;
		return ret;
	}
	public float GetRandVal(float min, float max)
	{
		int tmp_seed = UnityEngine.Random.seed;
		UnityEngine.Random.seed  = this._rand_seed;
		float ret = UnityEngine.Random.Range(min,max);
		this._rand_seed = UnityEngine.Random.seed;
		UnityEngine.Random.seed  = tmp_seed;
		return ret;
	}

	private int _rand_seed;
}
