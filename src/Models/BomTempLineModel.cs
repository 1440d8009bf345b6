/*
 * BOM template line that adds a work center id to the BomTempLine entity.
 */
using GALREVAN.SProduction.Entities;
using System;

namespace GALREVAN.SProduction.Business.Models
{
    public class BomTempLineModel:BomTempLine
    {
        public Guid WorkCenterId { set; get; }  
    }
}
