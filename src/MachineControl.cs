/*
 * Each frame while isControllable is set, drives every part from its control slider. A value above
 * 0.5 steps the part forward by localEuler and a value below 0.5 steps it back, within that part's
 * angle or position limits. Parts marked checkRot also write whether the part sits inside a dig or
 * dump window into the shared singletonShare flags, which the trigger scripts read. Parts without
 * slider movement either oscillate, spin, or clear both flags.
 */
using UnityEngine;

public class MachineControl : MonoBehaviour {

	/// <summary>
	/// Each entry chooses its behaviour through move (with rotMove or transMove), transCycle or
	/// rotCycle, checked in that order.
	/// </summary>
	public PartControl[] parts;
	public bool isControllable;

	/// <summary>
	/// Scratch values that hold the current reading on the part's chosen axis and are overwritten
	/// for each part every frame.
	/// </summary>
	public float angle;
	public float position;

	public ParticleSystem[] mechParts;

	private bool maxDone;

	public GameObject[] otherObjects;
		
	void Start () {
        
	    if(otherObjects.Length!=0)
        {
            for(int i=0;i<otherObjects.Length;i++)
            {
            }
        }

	}

	void Update () {
	
		if(isControllable)
		{
			for(int i=0;i<parts.Length;i++)
			{
				if(parts[i].move)
				{
					// 0.5 is the slider's rest point, and an exact 0.5 leaves the part untouched.
					if(parts[i].control.value!=0.5f)
					{
						
						if(parts[i].rotMove)
						{
							if(parts[i].control.value>0.5f)
							{
								if(parts[i].axis==0)
									angle=parts[i].transform.localEulerAngles.x;

								else if(parts[i].axis==1)
									angle=parts[i].transform.localEulerAngles.y;
							
								else if(parts[i].axis==2)
									angle=parts[i].transform.localEulerAngles.z;
								
								// Euler angles come back in 0..360, so this maps them to -180..180
								// for the limit test. For example, 350 becomes -10.
								angle=angle>180f?(angle-360f):angle;
								
								
								// inverse flips the sign before the limit test, so a mirrored part
								// is compared in its own direction. For example, angle -20 with
								// inverse -1 tests 20 < maxAngle. The test runs before the step,
								// so the part can pass the limit by up to one step.
								if(angle*parts[i].inverse<parts[i].maxAngle)
									parts[i].transform.localEulerAngles+=parts[i].localEuler;

								// The window test always reads the x euler angle, whatever axis
								// the part turns on.
								if(parts[i].checkRot)
								{
									if(parts[i].transform.localEulerAngles.x >=parts[i].sliderUpMin)
									{
										if(parts[i].transform.localEulerAngles.x <= parts[i].sliderUpMax)
										{
											Debug.Log("hand dig");
											singletonShare.share1.activateDigTrigger=true;
										}
										else
											singletonShare.share1.activateDigTrigger=false;
									}
									else
										singletonShare.share1.activateDigTrigger=false;
								}
							}
							else if(parts[i].control.value<0.5f)
							{
								if(parts[i].axis==0)
									angle=parts[i].transform.localEulerAngles.x;
								
								else if(parts[i].axis==1)
									angle=parts[i].transform.localEulerAngles.y;
								
								else if(parts[i].axis==2)
									angle=parts[i].transform.localEulerAngles.z;
								angle=angle>180f?(angle-360f):angle;
								// The lowering path mirrors the raising path: a step is taken only
								// while the signed angle is still above minAngle.
								if(angle*parts[i].inverse>parts[i].minAngle)
									parts[i].transform.localEulerAngles-=parts[i].localEuler;
	
								if(parts[i].checkRot)
								{
									if(parts[i].transform.localEulerAngles.x >=parts[i].sliderDownMin)
									{
										if(parts[i].transform.localEulerAngles.x <= parts[i].sliderDownMax)
										{
											Debug.Log("hand dump");
											singletonShare.share1.activateDumpTrigger=true;
										}
										else
											singletonShare.share1.activateDumpTrigger=false;
									}
									else
										singletonShare.share1.activateDumpTrigger=false;
								}
							}
							// Records the rotation after this frame's step. It is only written for
							// rotating parts.
							parts[i].triggerAngle=parts[i].transform.localEulerAngles;
						}
						else if(parts[i].transMove)
						{
							if(parts[i].control.value>0.5f)
							{
								
								if(parts[i].axis==0)
									position=parts[i].transform.localPosition.x;
								
								else if(parts[i].axis==1)
									position=parts[i].transform.localPosition.y;
								
								else if(parts[i].axis==2)
									position=parts[i].transform.localPosition.z;

								// Position is compared raw, with no wrapping, against maxTrans,
								// and again the limit is checked before the step.
								if(position<parts[i].maxTrans)
									parts[i].transform.localPosition+=parts[i].localEuler;

								if(parts[i].checkRot)
								{
									// As with rotation, the dig window test reads localPosition.x
									// regardless of axis.
									if(parts[i].transform.localPosition.x >=parts[i].sliderUpMin)
									{
										if(parts[i].transform.localPosition.x <= parts[i].sliderUpMax)
										{
											singletonShare.share1.activateDigTrigger=true;
										}
										else
											singletonShare.share1.activateDigTrigger=false;
									}
									else
										singletonShare.share1.activateDigTrigger=false;
								}
							}
							else if(parts[i].control.value<0.5f)
							{
								if(parts[i].axis==0)
									position=parts[i].transform.localPosition.x;
								
								else if(parts[i].axis==1)
									position=parts[i].transform.localPosition.y;
								
								else if(parts[i].axis==2)
									position=parts[i].transform.localPosition.z;
								if(position>parts[i].minTrans)
								parts[i].transform.localPosition-=parts[i].localEuler;
								if(parts[i].checkRot)
								{
									if(parts[i].transform.localPosition.x >=parts[i].sliderDownMin)
									{
										if(parts[i].transform.localPosition.x <= parts[i].sliderDownMax)
										{
											Debug.Log("hand dump");
											singletonShare.share1.activateDumpTrigger=true;
										}
										else
											singletonShare.share1.activateDumpTrigger=false;
									}
									else
										singletonShare.share1.activateDumpTrigger=false;
								}
							}
						}
					}
				}
				else if(parts[i].transCycle)
				{
					// maxTrans acts as the angular speed here, giving a y position that swings
					// between -1 and 1 and replaces x and z with 0.
					parts[i].transform.localPosition=new Vector3(0,Mathf.Sin(Time.time*parts[i].maxTrans),0);
				}
				else if(parts[i].rotCycle)
				{
					// Adds 30 degrees of z rotation per frame, so the spin rate follows the frame
					// rate.
					parts[i].transform.localEulerAngles+=new Vector3(0,0,30);
                    
				}
                else
                {
                    // Reached for a part with no movement mode. Both flags are cleared, including
                    // any that an earlier part set in this same frame.
                    singletonShare.share1.activateDigTrigger = false;
                    singletonShare.share1.activateDumpTrigger = false;
                }
            }
		}
	}

}
