/*
 * Contract for reading the charge level and charging state, and for listing, reading and
 * activating power plans.
 */
using System.Collections.Generic;

namespace torsaFen.SeldaTra
{
    public interface IPowerManager
    {
        List<PowerPlan> GetPlans();
        bool IsCharging();
        PowerPlan GetCurrentPlan();
        int GetChargeValue();
        void SetActive(PowerPlan plan);
        void OpenControlPanel();
    }
}
