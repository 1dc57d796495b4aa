/*
 * Per-axis PID controller whose integral and previous error carry over between Update calls.
 */
using UnityEngine;

public class VectorPid {
    public float pFactor, iFactor, dFactor;

    private Vector3 integral;
    private Vector3 lastError;
    public VectorPid(float pFactor, float iFactor, float dFactor) {
        this.pFactor = pFactor;
        this.iFactor = iFactor;
        this.dFactor = dFactor;
    }

    public Vector3 Update(Vector3 currentError, float timeFrame) {
        integral += currentError * timeFrame;
        // timeFrame must be nonzero. The first call differentiates against a zero previous error.
        Vector3 deriv = (currentError - lastError) / timeFrame;
        lastError = currentError;
        return currentError * pFactor + integral * iFactor + deriv * dFactor;
    }
}
