/*
 * Moves particle renderers just in front of or just behind NGUI's drawing by setting their
 * material render queue from an NGUI draw call. Start schedules the draw-call lookup for a moment
 * later. Update then applies the queue once, when a draw call is set and ForceApply is true.
 * Disabling the component returns the materials to their shader's queue.
 */
using UnityEngine;

public class AdjustRenderQueue : MonoBehaviour {
	

	public enum RenderType
    {							
        FRONT,
        BACK,  				     	 
    }
	
	public int RenderQueueOffset;
	public int RenderQueue;
	public bool Recursive;
	public RenderType renderType;
	public bool ForceApply;
	public UIDrawCall drawCall;
	
	void Start()
    {
		ForceApply = true;
		Invoke("InitDrawcall",0.01f);
	}
	
	void OnDisable()
    {
		RestoreRenderQueue();
	}
	
	void RestoreRenderQueue()
    {	
		if (Application.isPlaying == false)
		    return;
			
		if (Recursive)
		{
			ParticleSystem[]  particles = gameObject.GetComponentsInChildren<ParticleSystem>();
			foreach (ParticleSystem particle in particles)
			{			      
			    particle.GetComponent<Renderer>().material.renderQueue = -1;             
			}                           
	    }
		else
		{
		    gameObject.GetComponent<Renderer>().material.renderQueue = -1;
		}
	}
	
	void ApplyRenderQueue()
    {
		if (Application.isPlaying == false)
		   return;
		 
		
		int modifier;
        modifier = (renderType == RenderType.FRONT)? 1:-1;
		
		// FRONT adds 1 and BACK subtracts 1 before the offset is added: with a draw-call queue of
		// 3005 and an offset of 2, FRONT gives 3008 and BACK gives 3006.
		int queueIndex = modifier+RenderQueueOffset;
		
		
		if (Recursive)
		{
		    ParticleSystem[]  particles = gameObject.GetComponentsInChildren<ParticleSystem>();
			foreach (ParticleSystem particle in particles)
			{			      
			    particle.GetComponent<Renderer>().material.renderQueue = drawCall.finalRenderQueue + queueIndex;               
			}    
		}
		else
		{
		    gameObject.GetComponent<Renderer>().material.renderQueue = drawCall.finalRenderQueue + queueIndex;
		}
		
		RenderQueue =  drawCall.finalRenderQueue + queueIndex;
	}
	
	void Update()
	{
		if (drawCall != null && ForceApply)
		{	
			ApplyRenderQueue();						
			// Cleared after one application; setting ForceApply to true again reapplies the queue
			// on the next frame.
			ForceApply = false;
		}
	}
	
	 void InitDrawcall()
	 {
		BetterList<UIDrawCall> drawCalls = UIDrawCall.activeList;
        // Sorts NGUI's active list in place with the highest finalRenderQueue first, so element 0
        // is the highest queue of any panel.
        drawCalls.Sort(delegate(UIDrawCall o1, UIDrawCall o2) { return o2.finalRenderQueue.CompareTo(o1.finalRenderQueue); });
		
		if (drawCalls.size == 0)
		{
			Invoke("InitDrawcall",0.01f);
			return;
		}
		drawCall = drawCalls[0];	
	}
}
