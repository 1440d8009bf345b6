/*
 * Request holding a production id and a description for creating work orders.
 */
using System;

namespace GALREVAN.SProduction.Business.Models
{
    public class CreateWorkOrderRequestModel
    {
        public Guid ProdId { set; get; }
        public string Description { set; get; }
    }
}
