/*
 * Serializable bean card template: its type, its deck count, a list of integer pairs named
 * Beanometer, and a NextCardType link.
 */
using System;
using System.Collections.Generic;

namespace garvoVo.Logic.BDD.Model
{
    [System.Serializable]
    public class BeanCard
    {
        public BeanType BeanType { get; set; }
        public int AmountInDeck { get; set; }
        public List<KeyValuePair<int, int>> Beanometer { get; set; }
        public BeanType NextCardType { get; set; }
    }
}
