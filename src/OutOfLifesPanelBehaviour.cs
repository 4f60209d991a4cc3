using DaldeVel;
using DaldeVel.Manager;
using System.Collections;
using UnityEngine;

public class OutOfLifesPanelBehaviour : IWinPanel
{
    public override string Title
    {
        get
        {
            return "endgame.loose.outoflifes.title".Localize();
        }
    }

    public override IEnumerator Play()
    {
        
        // Polls every frame until at least one life has recharged.
        while (DaldeVelSagaManager.Singleton.UpdateLife() < 1){
            yield return null; // This could run even if lifes are >0, because DaldeVelSagaManager gets a refreshed info. Asynchronously, so this control can't be on LooseControlBehaviour.
        }
    }


}
