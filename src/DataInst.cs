/*
 * Lazily creates and caches one shared T per type on the first read of Inst.
 */
using System;

public abstract class DataInst<T> where T : new()
{
	private static T _inst;

	public static T Inst
	{
		get
		{
			if ((object)_inst == null)
			{
				_inst = Activator.CreateInstance<T>();
			}
			return _inst;
		}
	}

	protected DataInst()
	{
	}
}
