/*
 * Serializable IRewardsDrawing backed by private fields, filled by the five-argument constructor
 * or left empty by the parameterless one. Only DrawDate and Winner have public setters; end date,
 * start date and state can be set only through the constructor.
 */
using System;
using IXVEVO.Omen.RewardsCommonLib.Interfaces;

#pragma warning disable 1591
namespace IXVEVO.Omen.RewardsCommonLib.Mocks
{
    [Serializable]
    public class RewardsDrawingMock : IRewardsDrawing
    {
        /// <summary>
        /// Leaves null strings and a false Winner, so a challenge mock holding this drawing reports
        /// a null SweepstakesDrawing.
        /// </summary>
        public RewardsDrawingMock()
        {
            //default constructor for serializing
        }

        /// <summary>
        /// Arguments come in the order draw, end, start, state, winner, which differs from the
        /// interface's member order.
        /// </summary>
        public RewardsDrawingMock( string drawDate, string endDate, string startDate, string state, bool winner )
        {
            DrawDate = drawDate;
            EndDate = endDate;
            StartDate = startDate;
            State = state;
            Winner = winner;
        }

        private string _drawDate;
        private string _endDate;

        private string _startDate;
        private string _state;
        private bool _winner;

        public string DrawDate
        {
            get => _drawDate;
            set => _drawDate = value;
        }

        public string EndDate
        {
            get => _endDate;
            private set => _endDate = value;
        }

        public string StartDate
        {
            get => _startDate;
            private set => _startDate = value;
        }

        public string State
        {
            get => _state;
            private set => _state = value;
        }

        public bool Winner
        {
            get => _winner;
            set => _winner = value;
        }
    }
}
