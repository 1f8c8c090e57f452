/*
 * Serializable extra game data that carries one integer random seed.
 */
using System;
using garvoVo.BaseLogic.BaseModel;
using garvoVo.BaseLogic.BaseController;

namespace garvoVo.Logic.BDD.Model
{
    [System.Serializable]
    public class BDDAdditionalData : IAdditionalGameData
    {
        public int RandomSeed { get; set; }
    }
}
