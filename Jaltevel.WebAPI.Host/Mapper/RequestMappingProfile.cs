/*
 * AutoMapper maps by matching property names: the create body to a stored Request, a Room to its
 * id-and-name view, and a Request to its sender view.
 */
using AutoMapper;
using Jaltevel.WebAPI.Host.DTOs.Customer;
using Jaltevel.WebAPI.Host.DTOs.Request;

namespace Jaltevel.WebAPI.Host.Mapper;

public class RequestMappingProfile : Profile
{
    public RequestMappingProfile()
    {
        CreateMap<RequestCreateDTO, Data.Entities.Request>();
        CreateMap<Data.Entities.Room, RequestRoomReadDTO>();
        CreateMap<Data.Entities.Request, CustomerRequestRoomReadDTO>();
    }
}
