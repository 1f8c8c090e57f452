/*
 * Serializable bohnus card with an id, a Value that Player.ScorePlayer reads as hundredths of a
 * coin, and its sequence stored in two forms.
 */
using System;
using System.Collections.Generic;

namespace garvoVo.Logic.BDD.Model
{
    [System.Serializable]
    public class BohnusCard
    {
        public int Id { get; set; }
        public int Value { get; set; }
        public List<int> Sequence { get; set; }
        public uint BitSequence { get; set; }
        public int SequenceTotalLength { get; set; }
    }
}
