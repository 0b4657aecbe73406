/*
 * Base for scene testers: Initialize sets dummy parameters, and subclasses supply the scene under
 * test.
 */
using UnityEngine;

public abstract class AbstractSceneTester : ProjectBehaviour {
    
    public override void Initialize() {
        SetDummyParameter();
    }
    
    protected virtual void SetDummyParameter() {
    }
    
    public abstract AbstractScene GetScene();
}
