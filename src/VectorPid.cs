/*
 * A per-axis PID controller that keeps its integral and last error between Update calls, so each
 * instance tracks one control loop.
 */
using UnityEngine;

public class VectorPid{
	public float pFactor, iFactor, dFactor;
	Vector3 integral;
	Vector3 lastError;
 
	public VectorPid(float pFactor, float iFactor, float dFactor){
		this.pFactor = pFactor;
		this.iFactor = iFactor;
		this.dFactor = dFactor;
	}
 
	public Vector3 Update(Vector3 currentError, float timeFrame){
		integral += currentError * timeFrame;
		// On the first call lastError is zero, so the derivative is currentError / timeFrame; a
		// timeFrame of zero divides by zero.
		Vector3 deriv = (currentError - lastError) / timeFrame;
		lastError = currentError;
		return currentError * pFactor 
			+ integral * iFactor  
			+ deriv * dFactor;
	}
}
