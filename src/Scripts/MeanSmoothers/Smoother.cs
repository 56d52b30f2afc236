/*
 * Keeps a fixed-size ring buffer of samples. Subclasses compute the smoothed value in Smooth, and
 * currentSize counts how many slots hold real samples.
 */
using System;
using UnityEngine;

public abstract class Smoother<T>
{
	protected T[] samples;
	protected int numSamples;
	protected int nextSlot;
	protected int currentSize;

	public abstract T Smooth();

	public Smoother(int numSamples)
	{
		this.numSamples = Mathf.Clamp(numSamples, 0, Math.Abs(numSamples));
		this.samples = new T[numSamples];
		this.currentSize = 0;
		this.nextSlot = 0;
	}

	public void AddValue(T sample)
	{
		samples[nextSlot] = sample;
		// currentSize grows until the buffer is full and then stays at numSamples.
		if(currentSize < numSamples)
			currentSize++;
		
		// Wraps around, so with 3 slots the fourth value overwrites slot 0.
		nextSlot = (nextSlot + 1)%numSamples;
	}
}
